/*
 * Checks how GrpcMessageConverter maps between ConversionMessage and MessageEnvelope, and also the
 * envelope's own wire encoding. A round trip through ToEnvelope and ToMessage must keep every
 * field, and missing or unparsable envelope fields must map to defaults. ToByteArray followed by
 * Parser.ParseFrom must yield an equal envelope.
 */
using System;

using Google.Protobuf;

using ProtocolConversion.Abstractions.Messages;

using Xunit;

namespace ProtocolConversion.Protocol.Rpc.Tests;

public sealed class GrpcMessageConverterTests
{
    [Fact]
    public void ToEnvelopeThenToMessageKeepsEveryFieldAndHeader()
    {
        var message = new ConversionMessage
        {
            CorrelationId = Guid.NewGuid(),
            SourceProtocol = "Mqtt",
            SourceEndpoint = "sensors/1",
            TargetProtocol = "Rpc",
            ContentType = "application/json",
            Payload = [1, 2, 3],
            Timestamp = DateTimeOffset.FromUnixTimeMilliseconds(1_700_000_000_123),
        };
        message.SetHeader("a", "1");
        message.SetHeader("b", "2");

        var back = GrpcMessageConverter.ToMessage(GrpcMessageConverter.ToEnvelope(message));

        Assert.Equal(message.MessageId, back.MessageId);
        Assert.Equal(message.CorrelationId, back.CorrelationId);
        Assert.Equal("Mqtt", back.SourceProtocol);
        Assert.Equal("sensors/1", back.SourceEndpoint);
        Assert.Equal("Rpc", back.TargetProtocol);
        Assert.Equal("application/json", back.ContentType);
        Assert.Equal(message.Payload, back.Payload);
        Assert.Equal(message.Timestamp, back.Timestamp);
        Assert.Equal(message.Headers, back.Headers);
    }

    [Fact]
    public void ToMessageFillsDefaultsForMissingOrUnparsableFields()
    {
        var before = DateTimeOffset.UtcNow;

        // A correlation id that is not a GUID must yield null instead of throwing.
        var message = GrpcMessageConverter.ToMessage(new MessageEnvelope { CorrelationId = "not-a-guid" });

        Assert.NotEqual(Guid.Empty, message.MessageId);
        Assert.Null(message.CorrelationId);
        // An envelope with no source protocol maps to Rpc.
        Assert.Equal("Rpc", message.SourceProtocol);
        Assert.Null(message.SourceEndpoint);
        Assert.Null(message.TargetProtocol);
        Assert.Null(message.ContentType);
        Assert.Equal(MessageDirection.Inbound, message.Direction);
        // With no timestamp on the envelope, the message must carry a time taken during the call.
        Assert.InRange(message.Timestamp, before, DateTimeOffset.UtcNow);
    }

    [Fact]
    public void EnvelopeSurvivesWireRoundTrip()
    {
        var envelope = new MessageEnvelope
        {
            MessageId = "m",
            CorrelationId = "c",
            SourceProtocol = "sp",
            SourceEndpoint = "se",
            TargetProtocol = "tp",
            ContentType = "ct",
            Payload = ByteString.CopyFrom(0, 255, 7),
            TimestampUnixMs = 1_700_000_000_123,
        };
        envelope.Headers["k1"] = "v1";
        // An entry with an empty value must still come back as a key present in the map.
        envelope.Headers["k2"] = "";

        var parsed = MessageEnvelope.Parser.ParseFrom(envelope.ToByteArray());

        Assert.Equal(envelope, parsed);
        Assert.Equal("v1", parsed.Headers["k1"]);
        Assert.Equal(1_700_000_000_123, parsed.TimestampUnixMs);
    }
}
