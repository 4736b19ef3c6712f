/*
 * Wire-friendly copy of an exception's message and stack trace.
 */
using System;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class ErrorInfo
{
    [ProtoMember(1)]
    public required string Message { get; init; }
    [ProtoMember(2)]
    public required string StackTrace { get; init; }

    /// <summary>
    /// Only Message and StackTrace are copied, so the exception type and any inner exceptions are
    /// lost. StackTrace is null for an exception that was never thrown.
    /// </summary>
    public static ErrorInfo FromException(Exception exception)
    {
        return new ErrorInfo { Message = exception.Message, StackTrace = exception.StackTrace };
    }
}
