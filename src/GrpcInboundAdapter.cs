/*
 * Runs its own Kestrel web host that serves the conversion gRPC service and turns each incoming
 * envelope into an inbound pipeline message. StartAsync builds the host and registers this
 * instance so that ConversionGrpcService can call HandleUnaryAsync and HandleStreamAsync. Each
 * request gets a fresh correlation ID. Unary calls park a completion source in _pendingReplies,
 * stream calls park a StreamSession in _streamSessions, and SendAsync routes a pipeline reply by
 * that ID to whichever one is waiting. StopAsync disposes the host and cancels unary calls that
 * are still waiting.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

using Grpc.Core;

using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using ProtocolConversion.Abstractions.Adapters;
using ProtocolConversion.Abstractions.Messages;

namespace ProtocolConversion.Protocol.Rpc;

/// <summary>
/// 基于 ASP.NET Core gRPC 的 inbound 适配器（固定 service：<c>protocolconversion.v1.MessageConversion</c>）。
/// </summary>
public sealed class GrpcInboundAdapter(GrpcInboundAdapterOptions options) : ProtocolAdapterBase
{
    private readonly GrpcInboundAdapterOptions _options = options ?? throw new ArgumentNullException(nameof(options));
    /// <summary>
    /// Unary calls waiting for a reply, keyed by the correlation ID assigned to the request. An
    /// entry is removed either by SendAsync when the reply arrives or by HandleUnaryAsync when the
    /// wait ends.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, TaskCompletionSource<ConversionMessage>> _pendingReplies = new();
    /// <summary>
    /// Open stream responses keyed by a per-message correlation ID. An entry exists only while the
    /// pipeline is handling that message, so a reply that arrives later finds no entry and is
    /// ignored.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, StreamSession> _streamSessions = new();
    /// <summary>
    /// Null before a successful start and after a stop; StartAsync and StopAsync use it as the
    /// running flag.
    /// </summary>
    private WebApplication? _app;

    /// <inheritdoc />
    public override string Name => _options.Name;

    /// <inheritdoc />
    public override string Protocol => "Rpc";

    /// <inheritdoc />
    public override AdapterRole Role => AdapterRole.Inbound;

    /// <inheritdoc />
    public override async Task StartAsync(CancellationToken cancellationToken = default)
    {
        // A second start does nothing while a host exists.
        if (_app is not null)
        {
            return;
        }

        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls(_options.ListenUrl);
        // gRPC needs HTTP/2, so every endpoint is set to accept only that protocol.
        builder.WebHost.ConfigureKestrel(kestrel => kestrel.ConfigureEndpointDefaults(listen => listen.Protocols = HttpProtocols.Http2));
        builder.Services.AddGrpc();
        // Lets DI supply this same adapter to ConversionGrpcService's constructor.
        builder.Services.AddSingleton(this);

        var app = builder.Build();
        app.MapGrpcService<ConversionGrpcService>();
        app.MapGet("/", () => Results.Ok("ProtocolConversion gRPC endpoint is running."));

        try
        {
            await app.StartAsync(cancellationToken).ConfigureAwait(false);
        }
        catch
        {
            // The host was built but never stored, so it is released here or its container leaks.
            await app.DisposeAsync().ConfigureAwait(false);
            throw;
        }

        // The host is stored only after a successful start, so after a failed start the adapter
        // stays stopped and StartAsync can be called again.
        _app = app;
    }

    /// <inheritdoc />
    public override async Task StopAsync(CancellationToken cancellationToken = default)
    {
        if (_app is null)
        {
            return;
        }

        await _app.StopAsync(cancellationToken).ConfigureAwait(false);
        await _app.DisposeAsync().ConfigureAwait(false);
        _app = null;

        // A cancelled source makes a waiting HandleUnaryAsync fail with a cancellation right away
        // instead of waiting out ReplyTimeout.
        foreach (var replySource in _pendingReplies.Values)
        {
            replySource.TrySetCanceled();
        }

        _pendingReplies.Clear();
        _streamSessions.Clear();
    }

    /// <inheritdoc />
    public override async Task SendAsync(ConversionMessage message, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(message);

        // A message without a correlation ID cannot be matched to any call, so it is dropped.
        if (message.CorrelationId is not { } correlationId)
        {
            return;
        }

        // TryRemove lets only the first reply for an ID complete the unary call. Later replies for
        // that ID fall through to the stream lookup, find no entry and are dropped.
        if (_pendingReplies.TryRemove(correlationId, out var replySource))
        {
            replySource.TrySetResult(message);
            return;
        }

        if (_streamSessions.TryGetValue(correlationId, out var session))
        {
            // Stream entries are not removed on write, so one stream request can receive several
            // responses while it is being handled.
            await session.WriteAsync(GrpcMessageConverter.ToEnvelope(message), cancellationToken).ConfigureAwait(false);
        }
    }

    internal async Task<MessageEnvelope> HandleUnaryAsync(MessageEnvelope envelope, CancellationToken cancellationToken)
    {
        var request = GrpcMessageConverter.ToMessage(envelope);
        request.SetHeader("rpc.method", "Send");

        // No-reply mode: the call returns an empty envelope once the pipeline has handled the
        // message.
        if (!_options.RequireReply)
        {
            await RaiseMessageReceivedAsync(request, cancellationToken).ConfigureAwait(false);
            return new MessageEnvelope();
        }

        // This replaces any correlation ID the client sent, so replies can be matched only by this
        // server-generated ID.
        var correlationId = Guid.NewGuid();
        request.CorrelationId = correlationId;

        var replySource = new TaskCompletionSource<ConversionMessage>(TaskCreationOptions.RunContinuationsAsynchronously);
        // The source is registered before the message is raised, so a reply sent during
        // RaiseMessageReceivedAsync still finds it.
        _pendingReplies[correlationId] = replySource;

        // Pipeline handling is not tied to the call's token; only the wait below sees client
        // cancellation.
        await RaiseMessageReceivedAsync(request, CancellationToken.None).ConfigureAwait(false);

        try
        {
            // WaitAsync throws TimeoutException after ReplyTimeout (30 s by default), or a
            // cancellation exception if the call is cancelled or StopAsync cancels the source.
            var reply = await replySource.Task.WaitAsync(_options.ReplyTimeout, cancellationToken).ConfigureAwait(false);
            return GrpcMessageConverter.ToEnvelope(reply);
        }
        catch (TimeoutException)
        {
            // A timeout gives the client an empty envelope instead of an RPC error. The outbound
            // adapter reads an empty MessageId as no reply.
            return new MessageEnvelope();
        }
        finally
        {
            // The entry is removed whatever the outcome, so a late reply finds nothing to
            // complete.
            _pendingReplies.TryRemove(correlationId, out _);
        }
    }

    internal async Task HandleStreamAsync(
        MessageEnvelope envelope,
        IServerStreamWriter<MessageEnvelope> responseStream,
        CancellationToken cancellationToken)
    {
        var request = GrpcMessageConverter.ToMessage(envelope);
        request.SetHeader("rpc.method", "SendStream");

        var correlationId = Guid.NewGuid();
        request.CorrelationId = correlationId;
        var session = new StreamSession(responseStream);
        _streamSessions[correlationId] = session;

        try
        {
            await RaiseMessageReceivedAsync(request, cancellationToken).ConfigureAwait(false);
        }
        finally
        {
            _streamSessions.TryRemove(correlationId, out _);
        }
    }

    /// <inheritdoc />
    public override async ValueTask DisposeAsync()
    {
        await StopAsync().ConfigureAwait(false);
        await base.DisposeAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Serializes writes to one response stream, because gRPC allows only one pending write at a
    /// time and several pipeline replies may write at once.
    /// </summary>
    internal sealed class StreamSession(IServerStreamWriter<MessageEnvelope> responseStream)
    {
        private readonly IServerStreamWriter<MessageEnvelope> _responseStream = responseStream;
        private readonly SemaphoreSlim _gate = new(1, 1);

        public async Task WriteAsync(MessageEnvelope envelope, CancellationToken cancellationToken)
        {
            await _gate.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                await _responseStream.WriteAsync(envelope, cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                _gate.Release();
            }
        }
    }
}
