using System;

namespace ProtocolConversion.Protocol.Rpc;

/// <summary>
/// gRPC outbound 适配器配置选项。
/// </summary>
public sealed class GrpcOutboundAdapterOptions
{
    /// <summary>
    /// 适配器名称，用于 pipeline 中的引用键。
    /// </summary>
    public string Name { get; set; } = "rpc-out";

    /// <summary>
    /// 默认目标远端地址。
    /// </summary>
    public string Address { get; set; } = "http://localhost:5001";

    /// <summary>
    /// gRPC 调用超时时长。
    /// </summary>
    public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(30);

    /// <summary>
    /// 是否将远端返回的回包消息重新注入转换上下文。
    /// </summary>
    public bool EmitResponses { get; set; } = true;
}
