using System;
using System.Threading.Tasks;

using ProtocolConversion.Core.Instances;
using ProtocolConversion.Protocol.Rpc;

// An echo service: every request goes back into the inbound adapter, which answers the waiting
// call or stream with it. With a remote address as the second argument it is a relay instead:
// every request is sent on to that remote, and its reply comes back to the caller.
var listenUrl = args.Length > 0 ? args[0] : "http://localhost:5001";
var builder = new ConversionInstanceBuilder()
    .AddGrpcInbound("rpc-in", options => options.ListenUrl = listenUrl);
if (args.Length > 1)
{
    builder.AddGrpcOutbound("rpc-out", options => options.Address = args[1]).AddPipeline("rpc-in", "rpc-out");
}
else
{
    builder.AddPipeline("rpc-in", "rpc-in");
}

await using var instance = builder.Build();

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
