using System;
using System.Collections.Generic;

using ProtocolConversion.Abstractions.Adapters;

namespace ProtocolConversion.Core.Instances;

/// <summary>
/// 转换实例构建器。
/// </summary>
public sealed class ConversionInstanceBuilder
{
    // Adapters are keyed by the name they have when added, and kept in that order so the instance
    // starts them in it.
    private readonly OrderedDictionary<string, ProtocolAdapterBase> _adapters = new();
    private readonly List<(string From, string To)> _pipelines = new();

    /// <summary>
    /// 添加适配器；名称已被占用时抛出 <see cref="ArgumentException"/>。
    /// </summary>
    /// <returns> 同一构建器，支持链式调用。 </returns>
    public ConversionInstanceBuilder AddAdapter(ProtocolAdapterBase adapter)
    {
        ArgumentNullException.ThrowIfNull(adapter);
        _adapters.Add(adapter.Name, adapter);
        return this;
    }

    /// <summary>
    /// 添加 pipeline：适配器 <paramref name="from"/> 收到的每条消息交给适配器 <paramref name="to"/> 发送。
    /// </summary>
    /// <returns> 同一构建器，支持链式调用。 </returns>
    public ConversionInstanceBuilder AddPipeline(string from, string to)
    {
        _pipelines.Add((from, to));
        return this;
    }

    /// <summary>
    /// 构建转换实例；pipeline 引用未添加的适配器时抛出 <see cref="InvalidOperationException"/>。
    /// </summary>
    public ConversionInstance Build()
    {
        foreach (var (from, to) in _pipelines)
        {
            if (!_adapters.ContainsKey(from) || !_adapters.ContainsKey(to))
            {
                throw new InvalidOperationException($"Pipeline '{from}' -> '{to}' names an adapter that was not added.");
            }
        }

        return new ConversionInstance(_adapters, _pipelines);
    }
}
