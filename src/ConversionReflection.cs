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
        private static FileDescriptor descriptor;

        /// <summary>File descriptor for Protos/conversion.proto</summary>
        public static FileDescriptor Descriptor {
            get { return descriptor; }
        }

        static ConversionReflection()
        {
            // Serialized descriptor for conversion.proto. It must match the MessageEnvelope type
            // and service stubs generated from the same file, so it is only changed by
            // regenerating from the proto.
            string[] stringConcat = new string[14];
            stringConcat[0] = "ChdQcm90b3MvY29udmVyc2lvbi5wcm90bxIVcHJvdG9jb2xjb252ZXJzaW9u";
            stringConcat[1] = "LnYxIsACCg9NZXNzYWdlRW52ZWxvcGUSEgoKbWVzc2FnZV9pZBgBIAEoCRIW";
            stringConcat[2] = "Cg5jb3JyZWxhdGlvbl9pZBgCIAEoCRIXCg9zb3VyY2VfcHJvdG9jb2wYAyAB";
            stringConcat[3] = "KAkSFwoPc291cmNlX2VuZHBvaW50GAQgASgJEhcKD3RhcmdldF9wcm90b2Nv";
            stringConcat[4] = "bBgFIAEoCRIUCgxjb250ZW50X3R5cGUYBiABKAkSRAoHaGVhZGVycxgHIAMo";
            stringConcat[5] = "CzIzLnByb3RvY29sY29udmVyc2lvbi52MS5NZXNzYWdlRW52ZWxvcGUuSGVh";
            stringConcat[6] = "ZGVyc0VudHJ5Eg8KB3BheWxvYWQYCCABKAwSGQoRdGltZXN0YW1wX3VuaXhf";
            stringConcat[7] = "bXMYCSABKAMaLgoMSGVhZGVyc0VudHJ5EgsKA2tleRgBIAEoCRINCgV2YWx1";
            stringConcat[8] = "ZRgCIAEoCToCOAEyzQEKEU1lc3NhZ2VDb252ZXJzaW9uElYKBFNlbmQSJi5w";
            stringConcat[9] = "cm90b2NvbGNvbnZlcnNpb24udjEuTWVzc2FnZUVudmVsb3BlGiYucHJvdG9j";
            stringConcat[10] = "b2xjb252ZXJzaW9uLnYxLk1lc3NhZ2VFbnZlbG9wZRJgCgpTZW5kU3RyZWFt";
            stringConcat[11] = "EiYucHJvdG9jb2xjb252ZXJzaW9uLnYxLk1lc3NhZ2VFbnZlbG9wZRomLnBy";
            stringConcat[12] = "b3RvY29sY29udmVyc2lvbi52MS5NZXNzYWdlRW52ZWxvcGUoATABQiKqAh9Q";
            stringConcat[13] = "cm90b2NvbENvbnZlcnNpb24uUHJvdG9jb2wuUnBjYgZwcm90bzM=";
            descriptor = FileDescriptor.FromGeneratedCode(global::System.Convert.FromBase64String(string.Concat(stringConcat)),
                new FileDescriptor[] { },
                new GeneratedClrTypeInfo(null, null, new GeneratedClrTypeInfo[] {
                    new GeneratedClrTypeInfo(typeof(global::ProtocolConversion.Protocol.Rpc.MessageEnvelope), global::ProtocolConversion.Protocol.Rpc.MessageEnvelope.Parser, new[]{ "MessageId", "CorrelationId", "SourceProtocol", "SourceEndpoint", "TargetProtocol", "ContentType", "Headers", "Payload", "TimestampUnixMs" }, null, null, null, new GeneratedClrTypeInfo[] { null, })
                }));
        }
    }
}

#endregion Designer generated code
