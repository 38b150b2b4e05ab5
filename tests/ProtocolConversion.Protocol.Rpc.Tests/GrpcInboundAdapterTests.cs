/*
 * Runs the gRPC inbound adapter end to end over loopback HTTP/2. Each test starts an instance on a
 * fresh port, calls it with the generated client and checks the reply. The echo tests show that
 * payload and headers come back and that the called method is reported in the rpc.method header.
 * Two others show that the caller gets an empty envelope when no reply is required or none arrives
 * before the timeout. The last test covers the builder's checks on names and pipelines.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using Google.Protobuf;

using Grpc.Core;

using ProtocolConversion.Core.Instances;

using Xunit;

using static ProtocolConversion.Protocol.Rpc.Tests.RpcTestSupport;

namespace ProtocolConversion.Protocol.Rpc.Tests;

public sealed class GrpcInboundAdapterTests
{
    [Fact]
    public async Task SendToEchoReturnsTheRequest()
    {
        var url = FreeUrl();
        // The callback renames the adapter; the pipeline keyed by the given name must still run.
        await using var instance = Echo(url, options => options.Name = "renamed");
        await instance.StartAsync();

        var request = new MessageEnvelope { Payload = ByteString.CopyFromUtf8("ping") };
        request.Headers["h"] = "v";
        var reply = await Client(url).SendAsync(request);

        Assert.Equal("ping", reply.Payload.ToStringUtf8());
        Assert.Equal("v", reply.Headers["h"]);
        // The echo sends back the very message the inbound adapter raised, so this header names
        // the gRPC method the client called.
        Assert.Equal("Send", reply.Headers["rpc.method"]);

        // RequestVersionExact with HTTP/2 lets the client speak HTTP/2 over the plain http URL.
        // The assertion expects the root path to answer a plain GET with text containing running.
        using var http = new HttpClient { DefaultRequestVersion = HttpVersion.Version20, DefaultVersionPolicy = HttpVersionPolicy.RequestVersionExact };
        Assert.Contains("running", await http.GetStringAsync(url));
    }

    [Fact]
    public async Task SendStreamToEchoRepliesToEachRequestInOrder()
    {
        var url = FreeUrl();
        await using var instance = Echo(url);
        await instance.StartAsync();

        using var call = Client(url).SendStream();
        await call.RequestStream.WriteAsync(new MessageEnvelope { Payload = ByteString.CopyFromUtf8("1") });
        await call.RequestStream.WriteAsync(new MessageEnvelope { Payload = ByteString.CopyFromUtf8("2") });
        // Completing the request side lets the server end the call, which ReadAllAsync needs in
        // order to finish.
        await call.RequestStream.CompleteAsync();
        var replies = await call.ResponseStream.ReadAllAsync().ToListAsync();

        // Replies must arrive in the same order as the requests were written.
        Assert.Equal(["1", "2"], replies.Select(reply => reply.Payload.ToStringUtf8()));
        Assert.All(replies, reply => Assert.Equal("SendStream", reply.Headers["rpc.method"]));
    }

    [Fact]
    public async Task SendWithoutRequiredReplyReturnsEmptyEnvelopeAfterRaisingThePipeline()
    {
        var url = FreeUrl();
        var recorder = new RecordingAdapter();
        await using var instance = new ConversionInstanceBuilder()
            .AddGrpcInbound("rpc-in", options => { options.ListenUrl = url; options.RequireReply = false; })
            .AddAdapter(recorder)
            .AddPipeline("rpc-in", recorder.Name)
            .Build();
        await instance.StartAsync();

        var reply = await Client(url).SendAsync(new MessageEnvelope { Payload = ByteString.CopyFromUtf8("x") });

        // An empty reply equals a new MessageEnvelope because every field is at its default.
        Assert.Equal(new MessageEnvelope(), reply);
        // The recorder's task completes once the pipeline hands it the request.
        Assert.Equal("x", Encoding.UTF8.GetString((await recorder.Received.Task).Payload));
    }

    [Fact]
    public async Task SendWithNoReplyReturnsEmptyEnvelopeAfterTimeout()
    {
        var url = FreeUrl();
        await using var instance = new ConversionInstanceBuilder()
            .AddGrpcInbound("rpc-in", options => { options.ListenUrl = url; options.ReplyTimeout = TimeSpan.FromMilliseconds(200); })
            .Build();
        await instance.StartAsync();

        Assert.Equal(new MessageEnvelope(), await Client(url).SendAsync(new MessageEnvelope { MessageId = "m" }));
    }

    [Fact]
    public void BuilderRefusesDuplicateNamesAndPipelinesToUnknownAdapters()
    {
        var builder = new ConversionInstanceBuilder().AddAdapter(new RecordingAdapter());

        // RecordingAdapter's Name is always "record", so a second one collides on the builder's
        // key.
        Assert.Throws<ArgumentException>(() => builder.AddAdapter(new RecordingAdapter()));
        // Build checks each pipeline, and "missing" was never added.
        Assert.Throws<InvalidOperationException>(() => builder.AddPipeline("record", "missing").Build());
    }
}
