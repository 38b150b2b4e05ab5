/*
 * Builds the protobuf file descriptor for conversion.proto once per process, so the generated
 * MessageEnvelope and MessageConversion types can use protobuf reflection. The C# static
 * constructor runs before the first access to Descriptor, and the getter returns the value set
 * there.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Google.Protobuf.Reflection;

#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

namespace ProtocolConversion.Protocol.Rpc
{
    /// <summary>Holder for reflection information generated from Protos/conversion.proto</summary>
    [ExcludeFromCodeCoverage]
    public static class ConversionReflection
    {
        /// <summary>
        /// Assigned only in the static constructor, so it is never null when read through
        /// Descriptor.
        /// </summary>
        private static FileDescriptor descriptor;

        /// <summary>File descriptor for Protos/conversion.proto</summary>
        public static FileDescriptor Descriptor {
            get { return descriptor; }
        }

        /// <summary>
        /// The runtime runs this once, on the first use of the type, so every caller sees the same
        /// descriptor.
        /// </summary>
        static ConversionReflection()
        {
            // FromGeneratedCode parses the Base64 bytes as a serialized file descriptor. The empty
            // array means no other proto files are imported. The type info links the descriptor's
            // one message to the MessageEnvelope CLR type, its parser and its nine property names.
            // The single null nested entry means that nested descriptor has no generated CLR type.
            descriptor = FileDescriptor.FromGeneratedCode(global::System.Convert.FromBase64String(string.Concat(
                    "ChdQcm90b3MvY29udmVyc2lvbi5wcm90bxIVcHJvdG9jb2xjb252ZXJzaW9u",
                    "LnYxIsACCg9NZXNzYWdlRW52ZWxvcGUSEgoKbWVzc2FnZV9pZBgBIAEoCRIW",
                    "Cg5jb3JyZWxhdGlvbl9pZBgCIAEoCRIXCg9zb3VyY2VfcHJvdG9jb2wYAyAB",
                    "KAkSFwoPc291cmNlX2VuZHBvaW50GAQgASgJEhcKD3RhcmdldF9wcm90b2Nv",
                    "bBgFIAEoCRIUCgxjb250ZW50X3R5cGUYBiABKAkSRAoHaGVhZGVycxgHIAMo",
                    "CzIzLnByb3RvY29sY29udmVyc2lvbi52MS5NZXNzYWdlRW52ZWxvcGUuSGVh",
                    "ZGVyc0VudHJ5Eg8KB3BheWxvYWQYCCABKAwSGQoRdGltZXN0YW1wX3VuaXhf",
                    "bXMYCSABKAMaLgoMSGVhZGVyc0VudHJ5EgsKA2tleRgBIAEoCRINCgV2YWx1",
                    "ZRgCIAEoCToCOAEyzQEKEU1lc3NhZ2VDb252ZXJzaW9uElYKBFNlbmQSJi5w",
                    "cm90b2NvbGNvbnZlcnNpb24udjEuTWVzc2FnZUVudmVsb3BlGiYucHJvdG9j",
                    "b2xjb252ZXJzaW9uLnYxLk1lc3NhZ2VFbnZlbG9wZRJgCgpTZW5kU3RyZWFt",
                    "EiYucHJvdG9jb2xjb252ZXJzaW9uLnYxLk1lc3NhZ2VFbnZlbG9wZRomLnBy",
                    "b3RvY29sY29udmVyc2lvbi52MS5NZXNzYWdlRW52ZWxvcGUoATABQiKqAh9Q",
                    "cm90b2NvbENvbnZlcnNpb24uUHJvdG9jb2wuUnBjYgZwcm90bzM=")),
                new FileDescriptor[] { },
                new GeneratedClrTypeInfo(null, null, new GeneratedClrTypeInfo[] {
                    new GeneratedClrTypeInfo(typeof(global::ProtocolConversion.Protocol.Rpc.MessageEnvelope), global::ProtocolConversion.Protocol.Rpc.MessageEnvelope.Parser, new[]{ "MessageId", "CorrelationId", "SourceProtocol", "SourceEndpoint", "TargetProtocol", "ContentType", "Headers", "Payload", "TimestampUnixMs" }, null, null, null, new GeneratedClrTypeInfo[] { null, })
                }));
        }
    }
}

#endregion Designer generated code
