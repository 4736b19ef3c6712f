using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <param name="Enabled">Whether the file logger is running.</param>
/// <param name="MinimumLevel">The minimum log level for the file logger to record.</param>
/// <param name="LogDirectory">The location where log files are stored.</param>
/// <param name="CurrentFilePath">The full path of the current log file.</param>
[DataContract]
public sealed class FileLoggerInfo
{
    [DataMember(Name = "enabled")]
    public required bool Enabled { get; init; }

    /// <summary>
    /// Serialized through LogLevel's EnumMember strings, so Warning is sent as "Warn" and
    /// Information as "Info".
    /// </summary>
    [DataMember(Name = "minimumLevel")]
    public required LogLevel MinimumLevel { get; init; }

    [DataMember(Name = "logDirectory")]
    public required string LogDirectory { get; init; }

    /// <summary>
    /// Both paths are required strings and must be set even when Enabled is false.
    /// </summary>
    [DataMember(Name = "currentFilePath")]
    public required string CurrentFilePath { get; init; }
}
