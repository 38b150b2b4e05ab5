using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using ProtocolConversion.Abstractions.Adapters;
using ProtocolConversion.Abstractions.Messages;

namespace ProtocolConversion.Core.Instances;

/// <summary>
/// 转换实例：启停其适配器，并将每个适配器收到的消息沿 pipeline 交给目标适配器。
/// </summary>
public sealed class ConversionInstance : IAsyncDisposable
{
    private readonly ProtocolAdapterBase[] _adapters;
    private readonly ILookup<ProtocolAdapterBase, ProtocolAdapterBase> _targets;

    // The pipeline call under way in this flow: a message that its target raises while it runs is
    // that call's reply.
    private readonly AsyncLocal<PipelineCall?> _currentCall = new();

    internal ConversionInstance(
        OrderedDictionary<string, ProtocolAdapterBase> adapters,
        IEnumerable<(string From, string To)> pipelines)
    {
        _adapters = adapters.Values.ToArray();
        _targets = pipelines.ToLookup(pipeline => adapters[pipeline.From], pipeline => adapters[pipeline.To]);
        foreach (var adapter in _adapters)
        {
            adapter.MessageReceived += (message, cancellationToken) => OnMessageReceivedAsync(adapter, message, cancellationToken);
        }
    }

    /// <summary>
    /// 按添加顺序启动全部适配器。
    /// </summary>
    public async Task StartAsync(CancellationToken cancellationToken = default)
    {
        foreach (var adapter in _adapters)
        {
            await adapter.StartAsync(cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// 停止全部适配器。
    /// </summary>
    public async Task StopAsync(CancellationToken cancellationToken = default)
    {
        foreach (var adapter in _adapters)
        {
            await adapter.StopAsync(cancellationToken).ConfigureAwait(false);
        }
    }

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        foreach (var adapter in _adapters)
        {
            await adapter.DisposeAsync().ConfigureAwait(false);
        }
    }

    private async Task OnMessageReceivedAsync(
        ProtocolAdapterBase source,
        ConversionMessage message,
        CancellationToken cancellationToken)
    {
        // A reply goes back to the call's source under the request's correlation id, which is how
        // an inbound adapter finds the call waiting for it; the id the reply carries is the
        // remote's own and means nothing here.
        if (_currentCall.Value is { } call && call.Target == source)
        {
            message.CorrelationId = call.CorrelationId;
            await call.Source.SendAsync(message, cancellationToken).ConfigureAwait(false);
            return;
        }

        // Targets are awaited in turn, so a reply that a target sends back is in place before the
        // raising adapter's RaiseMessageReceivedAsync returns.
        foreach (var target in _targets[source])
        {
            _currentCall.Value = new PipelineCall(source, target, message.CorrelationId);
            await target.SendAsync(message, cancellationToken).ConfigureAwait(false);
        }
    }

    private sealed record PipelineCall(ProtocolAdapterBase Source, ProtocolAdapterBase Target, Guid? CorrelationId);
}
