/*
 * Implements the upload events interface without a user interface: warnings go to the log, halt
 * confirmation is always granted, and status, profile and record updates are ignored.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Uploads;

public class NullUploadEventsHandler : IUploadEvents
{
    private readonly ILogger _logger;

    public NullUploadEventsHandler(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Never set, so it stays false.
    /// </summary>
    public bool HaltUpload { get; }

    public bool OnHaltConfirmation()
    {
        return true;
    }

    public void NotifyUserOfWarning(string message, string caption)
    {
        _logger.LogWarning(message);
    }

    public void ProfileMessage(string message)
    {
        //do nothing
    }

    public void SetStatus(string status_text)
    {
        //do nothing
    }

    public void SetCurrentRecord(IUploadIndexRecord current_record)
    {
        //do nothing
    }
}
