using System;
using System.Threading;
using System.Threading.Tasks;

using ProtocolConversion.Abstractions.Messages;

namespace ProtocolConversion.Abstractions.Adapters;

/// <summary>
/// 协议适配器基类。
/// </summary>
public abstract class ProtocolAdapterBase : IAsyncDisposable
{
    /// <summary>
    /// 适配器收到消息时触发，由接收适配器消息的一方订阅。
    /// </summary>
    public event Func<ConversionMessage, CancellationToken, Task>? MessageReceived;

    /// <summary>适配器名称。</summary>
    public abstract string Name { get; }

    /// <summary>协议名称。</summary>
    public abstract string Protocol { get; }

    /// <summary>适配器角色。</summary>
    public abstract AdapterRole Role { get; }

    /// <summary>启动适配器。</summary>
    public abstract Task StartAsync(CancellationToken cancellationToken = default);

    /// <summary>停止适配器。</summary>
    public abstract Task StopAsync(CancellationToken cancellationToken = default);

    /// <summary>向适配器发送一条消息。</summary>
    public abstract Task SendAsync(ConversionMessage message, CancellationToken cancellationToken = default);

    /// <inheritdoc />
    public virtual ValueTask DisposeAsync() => ValueTask.CompletedTask;

    /// <summary>
    /// 触发 <see cref="MessageReceived"/>。
    /// </summary>
    protected async Task RaiseMessageReceivedAsync(ConversionMessage message, CancellationToken cancellationToken)
    {
        // Each listener is awaited in turn, so whatever a listener does with the message (a reply
        // sent back through SendAsync included) has happened when this returns.
        if (MessageReceived is not { } handlers)
        {
            return;
        }

        foreach (var handler in handlers.GetInvocationList())
        {
            await ((Func<ConversionMessage, CancellationToken, Task>)handler)(message, cancellationToken).ConfigureAwait(false);
        }
    }
}
