using System;

namespace PriraTor.ConnectorHost.Shared.ApplicationServices.Contracts;

using ProtoBuf;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// The error information for when an exception is raised.
/// </summary>
[ProtoContract]
public sealed class ErrorInfo
{
    /// <summary>
    /// The error message.
    /// </summary>
    [ProtoMember(1)]
    public required string Message { get; init; }

    /// <summary>
    /// The stack trace.
    /// </summary>
    [ProtoMember(2)]
    public required string StackTrace { get; init; }

    /// <summary>
    /// Generate the error information from an exception.
    /// </summary>
    /// <param name="exception">The exception.</param>
    /// <returns>The error information.</returns>
    public static ErrorInfo FromException(Exception exception)
    {
        // StackTrace is null for an exception that was created but never thrown; the
        // null-forgiving operator only silences the compiler, so the required string can still be
        // null here.
        return new ErrorInfo
        {
            Message = exception.Message,
            StackTrace = exception.StackTrace!
        };
    }
}

/// <summary>
/// The result.
/// </summary>
/// <typeparam name="TValue">The service result value type.</typeparam>
[ProtoContract]
public sealed class Result<TValue>
{
    /// <summary>
    /// Gets a value indicating whether is success.
    /// </summary>
    [ProtoMember(1)]
    public bool IsSuccess { get; init; }

    /// <summary>
    /// Gets a value indicating whether is failed.
    /// </summary>
    [MemberNotNullWhen(true, nameof(ErrorInfo))]
    public bool IsFailed => !IsSuccess;

    /// <summary>
    /// Gets the value.
    /// </summary>
    [ProtoMember(2)]
    public TValue Value { get; init; }

    /// <summary>
    /// Gets the error.
    /// </summary>
    [ProtoMember(3)]
    public ErrorInfo ErrorInfo { get; init; }

    /// <summary>
    /// Throw if this result is failed.
    /// </summary>
    /// <exception cref="Exception">Thrown if this Result is failed.</exception>
    public void ThrowIfFailed()
    {
        // The failure test is the inverse of IsSuccess, so a default-constructed or partially
        // deserialized result is reported as failed.
        if (IsFailed)
        {
            // The thrown exception carries only the message; the original exception type and the
            // stack trace held in ErrorInfo are not rethrown.
            throw new Exception(this.ErrorInfo.Message);
        }
    }
        
    /// <summary>
    /// An operator for wrapping the value in a success 
    /// result.
    /// </summary>
    /// <param name="value">The value being wrapped.</param>
    /// <returns>The success result.</returns>
    public static implicit operator Result<TValue>(TValue value)
    {
        // Any value, including null, becomes a success; the failure path is reached only through
        // the Exception conversion below.
        return new Result<TValue>
        {
            IsSuccess = true,
            Value = value
        };
    }
        
    /// <summary>
    /// An operator for wrapping the exception in a
    /// failure result.
    /// </summary>
    /// <param name="exception">The exception to return as a failure.</param>
    /// <returns>The failure result.</returns>
    public static implicit operator Result<TValue>(Exception exception)
    {
        // IsSuccess stays false by default, which marks this as a failure; the exception is
        // flattened to its message and stack trace because an exception object cannot itself be
        // sent as a protobuf member.
        return new Result<TValue>
        {
            ErrorInfo = ErrorInfo.FromException(exception)
        };
    }
}

/// <summary>
/// The log level.
/// </summary>
[ProtoContract]
public enum LogLevel
{
    /// <summary>
    /// Trace message.
    /// </summary>
    [ProtoEnum(Name = "Trace")]
    Trace,
    
    /// <summary>
    /// Debug message.
    /// </summary>
    [ProtoEnum(Name = "Debug")]
    Debug,
    
    /// <summary>
    /// Information message.
    /// </summary>
    [ProtoEnum(Name = "Information")]
    Information,
    
    /// <summary>
    /// Warning message.
    /// </summary>
    [ProtoEnum(Name = "Warning")]
    Warning,
    
    /// <summary>
    /// Error message.
    /// </summary>
    [ProtoEnum(Name = "Error")]
    Error,
    
    /// <summary>
    /// Critical message.
    /// </summary>
    [ProtoEnum(Name = "Critical")]
    Critical
}

/// <summary>
/// Request to write a message to the log.
/// </summary>
[ProtoContract]
public class LogMessageRequest
{
    /// <summary>
    /// The log level.
    /// </summary>
    [ProtoMember(1)]
    public LogLevel LogLevel { get; set; }

    /// <summary>
    /// The message.
    /// </summary>
    [ProtoMember(2)]
    public string Message { get; set; }
}

/// <summary>
/// Request to check if a log level is enabled.
/// </summary>
[ProtoContract]
public class IsLogLevelEnabledRequest
{
    /// <summary>
    /// The log level.
    /// </summary>
    [ProtoMember(1)]
    public LogLevel LogLevel { get; set; }
}

/// <summary>
/// Result indicating if the log level is enabled.
/// </summary>
[ProtoContract]
public class IsLogLevelEnabledResult
{
    /// <summary>
    /// True if the log level is enabled.
    /// </summary>
    [ProtoMember(1)]
    public bool IsEnabled { get; set; }
}

/// <summary>
/// The operation to apply merging.
/// </summary>
[ProtoContract]
public enum MergeActions
{
    /// <summary>
    /// Indicates to append the secondary document
    /// to the end of the primary.
    /// </summary>
    [ProtoEnum(Name = "AppendToDocument")]
    AppendToDocument,
        
    /// <summary>
    /// Indicates to prepend the secondary document
    /// to the start of the primary.
    /// </summary>
    [ProtoEnum(Name = "PrependToDocument")]
    PrependToDocument,

    /// <summary>
    /// The names the connector host (222) sends: AppendDocument is AppendToDocument;
    /// AppendPage is the SDK's AppendPage.
    /// </summary>
    [ProtoEnum(Name = "AppendDocument")]
    AppendDocument = AppendToDocument,
    [ProtoEnum(Name = "AppendPage")]
    AppendPage = 2
}

/// <summary>
/// Request to merge two documents and save the result to disk.
/// </summary>
[ProtoContract]
public sealed class MergeDocumentsRequest
{
    /// <summary>
    /// Gets the filepath of the primary document.
    /// </summary>
    [ProtoMember(1)]
    public required string SourceFile { get; init; }

    /// <summary>
    /// Gets the filepath of the secondary document.
    /// </summary>
    [ProtoMember(2)]
    public required string TargetFile { get; init; }

    /// <summary>
    /// Gets the operation to perform.
    /// </summary>
    [ProtoMember(3)]
    public required MergeActions MergeAction { get; init; }
}

/// <summary>
/// Request to replace placeholders in the input text.
/// </summary>
[ProtoContract]
public sealed class ReplacePlaceholdersRequest
{
    /// <summary>
    /// The identifier for the plugin context.
    /// </summary>
    [ProtoMember(1)]
    public required Guid ContextId { get; init; }
        
    /// <summary>
    /// The text to perform the replacement on.
    /// </summary>
    [ProtoMember(2)]
    public required string InputText { get; init; }

    /// <summary>
    /// If true then the secure placeholders are deciphered; otherwise not.
    /// </summary>
    [ProtoMember(3)]
    public required bool IncludeSecurePlaceholders { get; init; }
}

/// <summary>
/// Request to set a local setting value.
/// </summary>
[ProtoContract]
public sealed class SetLocalSettingRequest
{
    /// <summary>
    /// The setting key.
    /// </summary>
    [ProtoMember(1)]
    public required string Key { get; init; }
        
    /// <summary>
    /// The setting value.
    /// </summary>
    [ProtoMember(2)]
    public required string Value { get; init; }
}

/// <summary>
/// Request to get a local setting value.
/// </summary>
[ProtoContract]
public sealed class GetLocalSettingRequest
{
    /// <summary>
    /// The setting key.
    /// </summary>
    [ProtoMember(1)]
    public required string Key { get; init; }
}
