/*
 * A hand-written protobuf message for the envelope that the gRPC service carries. It has nine
 * fields: six strings, a string-to-string header map, a bytes payload and a 64-bit
 * Unix-millisecond timestamp. ToByteArray sizes its buffer with CalculateSize before WriteTo fills
 * it, so the two must agree byte for byte; like proto3, both skip any field at its default value.
 * MergeFrom(CodedInputStream) reads the same tags back, and Parser runs it on a fresh instance.
 * Equality and hashing cover every field, so a parsed copy compares equal to its source.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;

#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

namespace ProtocolConversion.Protocol.Rpc
{
    /// <summary>The wire message of Protos/conversion.proto, in proto3 wire format (tags 10 to 72).</summary>
    [ExcludeFromCodeCoverage]
    public sealed class MessageEnvelope : IMessage<MessageEnvelope>
    {
        private static readonly MessageParser<MessageEnvelope> parser = new MessageParser<MessageEnvelope>(() => new MessageEnvelope());
        /// <summary>
        /// The map is field 7, tag 58 = 7 &lt;&lt; 3 | 2, length-delimited. Each entry is a nested
        /// message whose key is tag 10 and whose value is tag 18, both defaulting to the empty
        /// string.
        /// </summary>
        private static readonly MapField<string, string>.Codec headersCodec
            = new MapField<string, string>.Codec(FieldCodec.ForString(10, ""), FieldCodec.ForString(18, ""), 58);

        public static MessageParser<MessageEnvelope> Parser { get { return parser; } }

        public static MessageDescriptor Descriptor {
            get { return ConversionReflection.Descriptor.MessageTypes[0]; }
        }

        MessageDescriptor IMessage.Descriptor {
            get { return Descriptor; }
        }

        /// <summary>
        /// Every string field defaults to empty rather than null, and each setter rejects null.
        /// That lets the writers and size checks test Length alone.
        /// </summary>
        private string messageId = "";
        public string MessageId {
            get { return messageId; }
            set { messageId = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        private string correlationId = "";
        public string CorrelationId {
            get { return correlationId; }
            set { correlationId = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        private string sourceProtocol = "";
        public string SourceProtocol {
            get { return sourceProtocol; }
            set { sourceProtocol = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        private string sourceEndpoint = "";
        public string SourceEndpoint {
            get { return sourceEndpoint; }
            set { sourceEndpoint = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        private string targetProtocol = "";
        public string TargetProtocol {
            get { return targetProtocol; }
            set { targetProtocol = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        private string contentType = "";
        public string ContentType {
            get { return contentType; }
            set { contentType = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        private readonly MapField<string, string> headers = new MapField<string, string>();
        public MapField<string, string> Headers {
            get { return headers; }
        }

        private ByteString payload = ByteString.Empty;
        public ByteString Payload {
            get { return payload; }
            set { payload = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        /// <summary>
        /// Zero means unset: it is neither written nor counted.
        /// </summary>
        public long TimestampUnixMs { get; set; }

        /// <summary>
        /// Writes fields in field-number order using precomputed tag bytes. For example, 10 is
        /// field 1 with wire type 2 (length-delimited), and 50 is field 6.
        /// </summary>
        public void WriteTo(CodedOutputStream output)
        {
            WriteString(output, 10, MessageId);
            WriteString(output, 18, CorrelationId);
            WriteString(output, 26, SourceProtocol);
            WriteString(output, 34, SourceEndpoint);
            WriteString(output, 42, TargetProtocol);
            WriteString(output, 50, ContentType);
            headers.WriteTo(output, headersCodec);
            // Tag 66 is field 8, length-delimited. An empty payload is left out, so a reader keeps
            // ByteString.Empty.
            if (Payload.Length != 0) {
                output.WriteRawTag(66);
                output.WriteBytes(Payload);
            }
            // Tag 72 = 9 << 3 | 0, a varint; a negative value takes ten bytes on the wire.
            if (TimestampUnixMs != 0L) {
                output.WriteRawTag(72);
                output.WriteInt64(TimestampUnixMs);
            }
        }

        /// <summary>
        /// An empty string writes nothing, which matches StringSize counting it as zero bytes.
        /// </summary>
        private static void WriteString(CodedOutputStream output, byte tag, string value)
        {
            if (value.Length != 0) {
                output.WriteRawTag(tag);
                output.WriteString(value);
            }
        }

        /// <summary>
        /// Must match WriteTo exactly. Each present field costs one tag byte, since every tag here
        /// is below 128, plus its length-prefixed or varint body.
        /// </summary>
        public int CalculateSize()
        {
            int size = StringSize(MessageId) + StringSize(CorrelationId) + StringSize(SourceProtocol)
                + StringSize(SourceEndpoint) + StringSize(TargetProtocol) + StringSize(ContentType);
            size += headers.CalculateSize(headersCodec);
            if (Payload.Length != 0) size += 1 + CodedOutputStream.ComputeBytesSize(Payload);
            if (TimestampUnixMs != 0L) size += 1 + CodedOutputStream.ComputeInt64Size(TimestampUnixMs);
            return size;
        }

        /// <summary>
        /// Example: "m" costs 1 tag byte + 1 length byte + 1 byte of text = 3; "" costs 0.
        /// </summary>
        private static int StringSize(string value)
        {
            return value.Length == 0 ? 0 : 1 + CodedOutputStream.ComputeStringSize(value);
        }

        /// <summary>
        /// Reads tags until ReadTag returns 0 at the end of input. A scalar field seen twice keeps
        /// the later value, while each map entry read is added into headers.
        /// </summary>
        public void MergeFrom(CodedInputStream input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
                switch (tag) {
                    case 10: MessageId = input.ReadString(); break;
                    case 18: CorrelationId = input.ReadString(); break;
                    case 26: SourceProtocol = input.ReadString(); break;
                    case 34: SourceEndpoint = input.ReadString(); break;
                    case 42: TargetProtocol = input.ReadString(); break;
                    case 50: ContentType = input.ReadString(); break;
                    case 58: headers.AddEntriesFrom(input, headersCodec); break;
                    case 66: Payload = input.ReadBytes(); break;
                    case 72: TimestampUnixMs = input.ReadInt64(); break;
                    // Unknown fields are skipped rather than kept.
                    default: input.SkipLastField(); break;
                }
            }
        }

        /// <summary>
        /// Merges the proto3 way: only non-default fields of other overwrite this one, and header
        /// entries are merged in. As a result, an empty string in other cannot clear a field that
        /// is already set. A null other changes nothing.
        /// </summary>
        public void MergeFrom(MessageEnvelope other)
        {
            if (other == null) {
                return;
            }
            if (other.MessageId.Length != 0) MessageId = other.MessageId;
            if (other.CorrelationId.Length != 0) CorrelationId = other.CorrelationId;
            if (other.SourceProtocol.Length != 0) SourceProtocol = other.SourceProtocol;
            if (other.SourceEndpoint.Length != 0) SourceEndpoint = other.SourceEndpoint;
            if (other.TargetProtocol.Length != 0) TargetProtocol = other.TargetProtocol;
            if (other.ContentType.Length != 0) ContentType = other.ContentType;
            headers.MergeFrom(other.headers);
            if (other.Payload.Length != 0) Payload = other.Payload;
            if (other.TimestampUnixMs != 0L) TimestampUnixMs = other.TimestampUnixMs;
        }

        /// <summary>
        /// Copies every non-default field by merging into a fresh envelope.
        /// </summary>
        public MessageEnvelope Clone()
        {
            var clone = new MessageEnvelope();
            clone.MergeFrom(this);
            return clone;
        }

        public override bool Equals(object? other)
        {
            return Equals(other as MessageEnvelope);
        }

        /// <summary>
        /// Value equality over all nine fields: ByteString == compares contents, and
        /// MapField.Equals compares entries.
        /// </summary>
        public bool Equals(MessageEnvelope? other)
        {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            return ReferenceEquals(other, this)
                || (MessageId == other.MessageId && CorrelationId == other.CorrelationId
                    && SourceProtocol == other.SourceProtocol && SourceEndpoint == other.SourceEndpoint
                    && TargetProtocol == other.TargetProtocol && ContentType == other.ContentType
                    && headers.Equals(other.headers) && Payload == other.Payload
                    && TimestampUnixMs == other.TimestampUnixMs);
        }

        /// <summary>
        /// HashCode.Combine takes at most eight values, so headers, payload and timestamp are
        /// combined first and passed in as one value.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(MessageId, CorrelationId, SourceProtocol, SourceEndpoint, TargetProtocol, ContentType,
                HashCode.Combine(headers, Payload, TimestampUnixMs));
        }

        /// <summary>
        /// Diagnostic JSON of the fields, used for logs and assertion messages.
        /// </summary>
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }
    }
}

#endregion Designer generated code
