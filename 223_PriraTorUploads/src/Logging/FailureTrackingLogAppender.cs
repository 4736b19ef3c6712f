using System.Collections.Generic;

namespace PriraTor.Uploads.Logging;

/// <summary>
/// Pseudo file appender class that records failures for summaries, but does not actually log anywhere.
/// </summary>
public class FailureTrackingLogAppender : IUploadLogAppender
{
    private readonly List<string> _failureMessages = [];

    public IReadOnlyList<string> FailureMessages => _failureMessages;

    public bool AppendSuccess(string message)
    {
        return true; // data written
    }

    /// <summary>
    /// Collects failures in memory for a later summary; success messages are dropped.
    /// </summary>
    public bool AppendFailure(string message)
    {
        _failureMessages.Add(message);

        return true; // data written
    }
}
