namespace ProtocolConversion.Abstractions.Messages;

/// <summary>
/// 消息方向。
/// </summary>
public enum MessageDirection
{
    /// <summary>从外部进入转换实例的消息。</summary>
    Inbound,

    /// <summary>由转换实例发往外部的消息。</summary>
    Outbound,
}
