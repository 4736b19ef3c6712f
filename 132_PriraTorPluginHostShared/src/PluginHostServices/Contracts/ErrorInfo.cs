using ProtoBuf;
using System;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;

///<inheritdoc cref="ErrorInfo{T}"/>
[ProtoContract]
public sealed class ErrorInfo
{
    /// <summary>
    /// The error message
    /// </summary>
    [ProtoMember(1)]
    public required string Message { get; init; }
    /// <summary>
    /// The stack trace of the error
    /// </summary>
    [ProtoMember(2)]
    public required string StackTrace { get; init; }
    ///<inheritdoc cref="ErrorInfo{T}.FromException"/>
    public static ErrorInfo FromException(Exception exception) => new()
    {
        Message = exception.Message,
        StackTrace = exception.StackTrace!
    };
}
