/*
 * Hosts the conversion gRPC service on the server side and hands each call to the inbound adapter,
 * passing the call's cancellation token. The adapter instance comes from dependency injection,
 * where GrpcInboundAdapter registers itself as a singleton before mapping this service.
 */
using System.Threading.Tasks;

using Grpc.Core;

namespace ProtocolConversion.Protocol.Rpc;

/// <summary>
/// 固定 service（<c>protocolconversion.v1.MessageConversion</c>）的服务端实现，将调用转交给 inbound 适配器。
/// </summary>
public sealed class ConversionGrpcService(GrpcInboundAdapter adapter) : MessageConversion.MessageConversionBase
{
    private readonly GrpcInboundAdapter _adapter = adapter;

    /// <inheritdoc />
    public override async Task<MessageEnvelope> Send(MessageEnvelope request, ServerCallContext context)
        => await _adapter.HandleUnaryAsync(request, context.CancellationToken).ConfigureAwait(false);

    /// <inheritdoc />
    public override async Task SendStream(
        IAsyncStreamReader<MessageEnvelope> requestStream,
        IServerStreamWriter<MessageEnvelope> responseStream,
        ServerCallContext context)
    {
        // Stream messages are handled one at a time: the next request is read only after the
        // adapter has finished with the previous one, so requests keep their arrival order.
        await foreach (var request in requestStream.ReadAllAsync(context.CancellationToken).ConfigureAwait(false))
        {
            // Responses for this request are written by the adapter to the same response stream
            // while it handles the request.
            await _adapter.HandleStreamAsync(request, responseStream, context.CancellationToken).ConfigureAwait(false);
        }
    }
}
