namespace ProtocolConversion.Abstractions.Adapters;

/// <summary>
/// 适配器角色。
/// </summary>
public enum AdapterRole
{
    /// <summary>接收外部消息并送入转换实例。</summary>
    Inbound,

    /// <summary>将转换实例的消息发往外部。</summary>
    Outbound,
}
