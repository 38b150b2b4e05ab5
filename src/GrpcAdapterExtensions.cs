using System;

using ProtocolConversion.Core.Instances;

namespace ProtocolConversion.Protocol.Rpc;

/// <summary>
/// gRPC 适配器注册扩展。
/// </summary>
public static class GrpcAdapterExtensions
{
    /// <summary>
    /// 添加 gRPC inbound 适配器。
    /// </summary>
    /// <param name="builder"> 实例构建器。 </param>
    /// <param name="name"> 适配器名称，用于 pipeline 中的引用键。 </param>
    /// <param name="configure"> 选项配置回调。 </param>
    /// <returns> 同一构建器，支持链式调用。 </returns>
    public static ConversionInstanceBuilder AddGrpcInbound(
        this ConversionInstanceBuilder builder,
        string name,
        Action<GrpcInboundAdapterOptions>? configure = null)
    {
        ArgumentNullException.ThrowIfNull(builder);

        // The name is set before the callback so the callback sees it, and set again afterwards so
        // a callback cannot change the key the pipeline uses to refer to this adapter.
        var options = new GrpcInboundAdapterOptions { Name = name };
        configure?.Invoke(options);
        options.Name = name;

        return builder.AddAdapter(new GrpcInboundAdapter(options));
    }

    /// <summary>
    /// 添加 gRPC outbound 适配器。
    /// </summary>
    /// <param name="builder"> 实例构建器。 </param>
    /// <param name="name"> 适配器名称，用于 pipeline 中的引用键。 </param>
    /// <param name="configure"> 选项配置回调。 </param>
    /// <returns> 同一构建器，支持链式调用。 </returns>
    public static ConversionInstanceBuilder AddGrpcOutbound(
        this ConversionInstanceBuilder builder,
        string name,
        Action<GrpcOutboundAdapterOptions>? configure = null)
    {
        ArgumentNullException.ThrowIfNull(builder);

        // As with the inbound registration, the name is reapplied after the callback, so the
        // argument always wins over whatever the callback assigns.
        var options = new GrpcOutboundAdapterOptions { Name = name };
        configure?.Invoke(options);
        options.Name = name;

        return builder.AddAdapter(new GrpcOutboundAdapter(options));
    }
}
