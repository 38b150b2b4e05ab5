/*
 * Carries one message through a conversion instance independent of any wire protocol. It holds
 * identity, the correlation id that ties a reply to its request, direction, source and target
 * details, payload, timestamp and headers. Each new message starts with a fresh id and the current
 * UTC time.
 */
using System;
using System.Collections.Generic;

namespace ProtocolConversion.Abstractions.Messages;

/// <summary>
/// 转换实例内部流转的协议无关消息。
/// </summary>
public sealed class ConversionMessage
{
    /// <summary>
    /// Kept private so callers read headers through Headers and change them only with SetHeader,
    /// where a second call with the same key overwrites the value.
    /// </summary>
    private readonly Dictionary<string, string> _headers = new();

    /// <summary>消息标识。</summary>
    public Guid MessageId { get; set; } = Guid.NewGuid();

    /// <summary>关联标识，回包据此找到对应的请求。</summary>
    public Guid? CorrelationId { get; set; }

    /// <summary>消息方向。</summary>
    public MessageDirection Direction { get; set; }

    /// <summary>来源协议。</summary>
    public string SourceProtocol { get; set; } = string.Empty;

    /// <summary>来源端点。</summary>
    public string? SourceEndpoint { get; set; }

    /// <summary>目标协议。</summary>
    public string? TargetProtocol { get; set; }

    /// <summary>负载的内容类型。</summary>
    public string? ContentType { get; set; }

    /// <summary>消息负载。</summary>
    public byte[] Payload { get; set; } = [];

    /// <summary>消息时间戳。</summary>
    public DateTimeOffset Timestamp { get; set; } = DateTimeOffset.UtcNow;

    /// <summary>消息头（只读视图，经 <see cref="SetHeader"/> 修改）。</summary>
    public IReadOnlyDictionary<string, string> Headers => _headers;

    /// <summary>
    /// 添加或替换一个消息头。
    /// </summary>
    public void SetHeader(string key, string value) => _headers[key] = value;
}
