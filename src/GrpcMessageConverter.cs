/*
 * Maps between the pipeline's ConversionMessage and the MessageEnvelope wire type, field by field;
 * both adapters use it in both directions. Proto3 string fields cannot hold null, so nulls become
 * empty strings on the way out, and empty strings become null or a default on the way in.
 */
using System;

using Google.Protobuf;

using ProtocolConversion.Abstractions.Messages;

namespace ProtocolConversion.Protocol.Rpc;

/// <summary>
/// <see cref="ConversionMessage"/> 与 gRPC wire 类型（<c>MessageEnvelope</c>）之间的转换。
/// </summary>
public static class GrpcMessageConverter
{
    /// <summary>
    /// 将内部消息转换为 gRPC wire 消息。
    /// </summary>
    public static MessageEnvelope ToEnvelope(ConversionMessage message)
    {
        ArgumentNullException.ThrowIfNull(message);

        var envelope = new MessageEnvelope
        {
            MessageId = message.MessageId.ToString(),
            CorrelationId = message.CorrelationId?.ToString() ?? string.Empty,
            SourceProtocol = message.SourceProtocol,
            SourceEndpoint = message.SourceEndpoint ?? string.Empty,
            TargetProtocol = message.TargetProtocol ?? string.Empty,
            ContentType = message.ContentType ?? string.Empty,
            Payload = ByteString.CopyFrom(message.Payload),
            TimestampUnixMs = message.Timestamp.ToUnixTimeMilliseconds(),
        };

        foreach (var (key, value) in message.Headers)
        {
            envelope.Headers[key] = value;
        }

        return envelope;
    }

    /// <summary>
    /// 将 gRPC wire 消息转换为内部消息。
    /// </summary>
    public static ConversionMessage ToMessage(MessageEnvelope envelope)
    {
        ArgumentNullException.ThrowIfNull(envelope);

        // An empty or unparseable ID, such as "abc", is replaced by a new random Guid, so every
        // message has an ID.
        var messageId = Guid.TryParse(envelope.MessageId, out var parsedMessageId)
            ? parsedMessageId
            : Guid.NewGuid();

        // An empty or malformed correlation ID becomes null rather than a new Guid.
        var correlationId = Guid.TryParse(envelope.CorrelationId, out var parsedCorrelationId)
            ? parsedCorrelationId
            : (Guid?)null;

        var message = new ConversionMessage
        {
            MessageId = messageId,
            CorrelationId = correlationId,
            Direction = MessageDirection.Inbound,
            SourceProtocol = string.IsNullOrEmpty(envelope.SourceProtocol) ? "Rpc" : envelope.SourceProtocol,
            SourceEndpoint = string.IsNullOrEmpty(envelope.SourceEndpoint) ? null : envelope.SourceEndpoint,
            TargetProtocol = string.IsNullOrEmpty(envelope.TargetProtocol) ? null : envelope.TargetProtocol,
            ContentType = string.IsNullOrEmpty(envelope.ContentType) ? null : envelope.ContentType,
            Payload = envelope.Payload.ToByteArray(),
            Timestamp = envelope.TimestampUnixMs > 0
                ? DateTimeOffset.FromUnixTimeMilliseconds(envelope.TimestampUnixMs)
                : DateTimeOffset.UtcNow
        };

        foreach (var (key, value) in envelope.Headers)
        {
            message.SetHeader(key, value);
        }

        return message;
    }
}
