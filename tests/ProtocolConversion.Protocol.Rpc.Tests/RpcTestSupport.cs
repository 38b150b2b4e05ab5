/*
 * Shared helpers for the gRPC tests: a free loopback URL, an echo instance built the way the
 * example builds one, a client for the generated service, and RecordingAdapter, an outbound
 * adapter that only records what a pipeline hands it.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

using Grpc.Net.Client;

using ProtocolConversion.Abstractions.Adapters;
using ProtocolConversion.Abstractions.Messages;
using ProtocolConversion.Core.Instances;

namespace ProtocolConversion.Protocol.Rpc.Tests;

internal static class RpcTestSupport
{
    /// <summary>A loopback URL on a port that was free a moment ago.</summary>
    public static string FreeUrl()
    {
        // Port 0 lets the OS pick a free port. The listener is stopped right away so that the
        // server under test can bind the same port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return $"http://127.0.0.1:{port}";
    }

    /// <summary>An echo service on <paramref name="url"/>, built as the example builds it.</summary>
    public static ConversionInstance Echo(string url, Action<GrpcInboundAdapterOptions>? configure = null)
        => new ConversionInstanceBuilder()
            .AddGrpcInbound("rpc-in", options => { options.ListenUrl = url; configure?.Invoke(options); })
            .AddPipeline("rpc-in", "rpc-in")
            .Build();

    /// <summary>
    /// Opens a new channel on every call, so tests share no connection.
    /// </summary>
    public static MessageConversion.MessageConversionClient Client(string url)
        => new(GrpcChannel.ForAddress(url));
}

/// <summary>Keeps the first message that a pipeline hands it.</summary>
internal sealed class RecordingAdapter : ProtocolAdapterBase
{
    /// <summary>
    /// RunContinuationsAsynchronously stops test code that awaits Received from running inline
    /// inside SendAsync, and therefore inside the pipeline call.
    /// </summary>
    public TaskCompletionSource<ConversionMessage> Received { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public override string Name => "record";

    public override string Protocol => "Test";

    public override AdapterRole Role => AdapterRole.Outbound;

    public override Task StartAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public override Task StopAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public override Task SendAsync(ConversionMessage message, CancellationToken cancellationToken = default)
    {
        // TrySetResult keeps the first message only; later ones are ignored.
        Received.TrySetResult(message);
        return Task.CompletedTask;
    }
}
