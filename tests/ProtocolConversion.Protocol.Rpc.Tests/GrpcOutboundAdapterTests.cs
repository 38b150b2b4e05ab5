/*
 * Tests a relay: an inbound adapter whose pipeline feeds a gRPC outbound adapter aimed at a second
 * instance that echoes. A request sent to the relay must reach the echo, and the echo's reply must
 * come back to the caller. When the outbound adapter emits no responses, the relay's waiting call
 * receives nothing and ends after its timeout with an empty envelope.
 */
using System;
using System.Threading.Tasks;

using Google.Protobuf;

using ProtocolConversion.Core.Instances;

using Xunit;

using static ProtocolConversion.Protocol.Rpc.Tests.RpcTestSupport;

namespace ProtocolConversion.Protocol.Rpc.Tests;

public sealed class GrpcOutboundAdapterTests
{
    /// <summary>A relay on <paramref name="url"/> in front of <paramref name="remote"/>, built as the example builds it.</summary>
    private static ConversionInstance Relay(
        string url,
        string remote,
        Action<GrpcInboundAdapterOptions>? configureInbound = null,
        Action<GrpcOutboundAdapterOptions>? configureOutbound = null)
        => new ConversionInstanceBuilder()
            .AddGrpcInbound("rpc-in", options => { options.ListenUrl = url; configureInbound?.Invoke(options); })
            .AddGrpcOutbound("rpc-out", options => { options.Address = remote; configureOutbound?.Invoke(options); })
            .AddPipeline("rpc-in", "rpc-out")
            .Build();

    [Fact]
    public async Task SendToRelayReturnsTheRemoteReply()
    {
        var (echoUrl, relayUrl) = (FreeUrl(), FreeUrl());
        await using var echo = Echo(echoUrl);
        // The callback renames the outbound adapter; the pipeline keyed by the given name must still run.
        await using var relay = Relay(relayUrl, echoUrl, configureOutbound: options => options.Name = "renamed");
        await echo.StartAsync();
        await relay.StartAsync();

        var reply = await Client(relayUrl).SendAsync(new MessageEnvelope { Payload = ByteString.CopyFromUtf8("ping") });

        Assert.Equal("ping", reply.Payload.ToStringUtf8());
        // The header set on the request survives both hops and returns to the caller.
        Assert.Equal("Send", reply.Headers["rpc.method"]);
    }

    [Fact]
    public async Task RelayWithoutEmittedResponsesTimesOutWithEmptyEnvelope()
    {
        var (echoUrl, relayUrl) = (FreeUrl(), FreeUrl());
        await using var echo = Echo(echoUrl);
        await using var relay = Relay(
            relayUrl,
            echoUrl,
            options => options.ReplyTimeout = TimeSpan.FromMilliseconds(200),
            options => options.EmitResponses = false);
        await echo.StartAsync();
        await relay.StartAsync();

        Assert.Equal(new MessageEnvelope(), await Client(relayUrl).SendAsync(new MessageEnvelope { MessageId = "m" }));
    }
}
