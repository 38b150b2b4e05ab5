using System;

namespace ProtocolConversion.Protocol.Rpc;

/// <summary>
/// gRPC inbound 适配器配置选项。
/// </summary>
public sealed class GrpcInboundAdapterOptions
{
    /// <summary>
    /// 适配器名称，用于 pipeline 中的引用键。
    /// </summary>
    public string Name { get; set; } = "rpc-in";

    /// <summary>
    /// 默认监听地址。
    /// </summary>
    public string ListenUrl { get; set; } = "http://localhost:5001";

    /// <summary>
    /// 收到请求消息后是否等待 pipeline 回包。
    /// </summary>
    public bool RequireReply { get; set; } = true;

    /// <summary>
    /// 等待 pipeline 回包的超时时长。
    /// </summary>
    public TimeSpan ReplyTimeout { get; set; } = TimeSpan.FromSeconds(30);
}
