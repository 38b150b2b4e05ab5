using System;
using System.Threading.Tasks;

using ProtocolConversion.Core.Instances;
using ProtocolConversion.Protocol.Rpc;

// An echo service: every request goes back into the inbound adapter, which answers the waiting
// call or stream with it.
var listenUrl = args.Length > 0 ? args[0] : "http://localhost:5001";

await using var instance = new ConversionInstanceBuilder()
    .AddGrpcInbound("rpc-in", options => options.ListenUrl = listenUrl)
    .AddPipeline("rpc-in", "rpc-in")
    .Build();

await instance.StartAsync().ConfigureAwait(false);
Console.WriteLine($"Serving protocolconversion.v1.MessageConversion on {listenUrl}; Ctrl+C stops.");

var stop = new TaskCompletionSource();
Console.CancelKeyPress += (_, eventArgs) =>
{
    // The process stays alive so the instance can stop its host in order.
    eventArgs.Cancel = true;
    stop.TrySetResult();
};
await stop.Task.ConfigureAwait(false);

await instance.StopAsync().ConfigureAwait(false);
