/*
 * Sends pipeline messages to a remote MessageConversion service as unary Send calls. It can also
 * feed the remote reply back into the pipeline as an inbound message. One GrpcChannel, created in
 * the constructor, carries every call. Start and stop do nothing, and the channel lives until
 * DisposeAsync.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Grpc.Core;
using Grpc.Net.Client;

using ProtocolConversion.Abstractions.Adapters;
using ProtocolConversion.Abstractions.Messages;

namespace ProtocolConversion.Protocol.Rpc;

/// <summary>
/// 基于 grpc-dotnet 客户端运行时的 outbound 适配器（固定 service：<c>protocolconversion.v1.MessageConversion</c>）。
/// </summary>
public sealed class GrpcOutboundAdapter : ProtocolAdapterBase
{
    private readonly GrpcOutboundAdapterOptions _options;
    private readonly GrpcChannel _channel;
    private readonly MessageConversion.MessageConversionClient _client;

    /// <summary>
    /// 初始化 gRPC outbound 适配器。
    /// </summary>
    public GrpcOutboundAdapter(GrpcOutboundAdapterOptions options)
    {
        _options = options ?? throw new ArgumentNullException(nameof(options));
        // The channel is created once for each adapter and shared by every SendAsync call.
        _channel = GrpcChannel.ForAddress(options.Address);
        _client = new MessageConversion.MessageConversionClient(_channel);
    }

    /// <inheritdoc />
    public override string Name => _options.Name;

    /// <inheritdoc />
    public override string Protocol => "Rpc";

    /// <inheritdoc />
    public override AdapterRole Role => AdapterRole.Outbound;

    /// <inheritdoc />
    public override Task StartAsync(CancellationToken cancellationToken = default)
        => Task.CompletedTask;

    /// <inheritdoc />
    public override Task StopAsync(CancellationToken cancellationToken = default)
        => Task.CompletedTask;

    /// <inheritdoc />
    public override async Task SendAsync(ConversionMessage message, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(message);

        var request = GrpcMessageConverter.ToEnvelope(message);
        // The deadline is computed on each call from the current UTC time; for example, a Timeout
        // of 30 s allows 30 s from this line. Deadline, transport and remote errors surface as
        // exceptions to the caller.
        var response = await _client.SendAsync(
            request,
            deadline: DateTime.UtcNow.Add(_options.Timeout),
            cancellationToken: cancellationToken).ConfigureAwait(false);

        // An empty MessageId counts as "no reply". The inbound adapter returns an empty envelope
        // on timeout or in no-reply mode.
        if (!_options.EmitResponses || string.IsNullOrEmpty(response.MessageId))
        {
            return;
        }

        var reply = GrpcMessageConverter.ToMessage(response);
        // If the remote reply has no parseable correlation ID, the reply is tied to the request's
        // correlation ID or, if that is missing too, to the request's MessageId.
        reply.CorrelationId ??= message.CorrelationId ?? message.MessageId;
        reply.Direction = MessageDirection.Inbound;
        await RaiseMessageReceivedAsync(reply, cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public override ValueTask DisposeAsync()
    {
        // Releases the channel's connections before the base class cleans up.
        _channel.Dispose();
        return base.DisposeAsync();
    }
}
