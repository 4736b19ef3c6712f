using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <summary>
/// The severity level for a log entry.
/// </summary>
public enum LogLevel
{
    /// <summary>
    /// Members run from most to least severe, so Fatal is 0 and Trace is 5.
    /// </summary>
    [EnumMember(Value = "Fatal")]
    Fatal,

    [EnumMember(Value = "Error")]
    Error,

    /// <summary>
    /// The wire text is "Warn", not "Warning". "Info" below works the same way.
    /// </summary>
    [EnumMember(Value = "Warn")]
    Warning,

    [EnumMember(Value = "Info")]
    Information,

    [EnumMember(Value = "Debug")]
    Debug,

    [EnumMember(Value = "Trace")]
    Trace
}
