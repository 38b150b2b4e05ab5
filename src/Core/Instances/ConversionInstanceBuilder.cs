using System;
using System.Collections.Generic;

using ProtocolConversion.Abstractions.Adapters;

namespace ProtocolConversion.Core.Instances;

/// <summary>
/// 转换实例构建器。
/// </summary>
public sealed class ConversionInstanceBuilder
{
    private readonly List<ProtocolAdapterBase> _adapters = new();

    /// <summary>
    /// 添加适配器。
    /// </summary>
    /// <returns> 同一构建器，支持链式调用。 </returns>
    public ConversionInstanceBuilder AddAdapter(ProtocolAdapterBase adapter)
    {
        ArgumentNullException.ThrowIfNull(adapter);
        _adapters.Add(adapter);
        return this;
    }
}
