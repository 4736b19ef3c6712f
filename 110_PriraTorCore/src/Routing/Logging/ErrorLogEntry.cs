namespace PriraTor.Core.Routing.Logging;

/// <summary>
/// Encapsulates data relating to an error log entry to be recorded.
/// </summary>
public class ErrorLogEntry
{
    /// <summary>
    /// Timestamp of event.
    /// </summary>
    public required DateTime Timestamp { get; init; } = DateTime.Now;

    /// <summary>
    /// Path of file for log entry.
    /// </summary>
    public required string FileName { get; init; }

    /// <summary>
    /// General description of entry.
    /// </summary>
    public required string Message { get; init; }

    /// <summary>
    /// Additional details to be included in the log entry.
    /// </summary>
    public required string AdditionalDetails { get; init; }
}
