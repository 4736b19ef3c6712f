using System.Text;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing.Logging;

/// <summary>
/// Facility for logging Routing service error log entries.
/// </summary>
public class ErrorLogger
{
    private const string LOG_FILE_NAME = "error.log";

    private readonly ErrorsFolderPath _errorsFolder;

    private readonly ILogger _logger;

    /// <summary>
    /// Constructor. 
    /// </summary>
    /// <param name="errors_folder">The supplier of the error path to log to</param>
    /// <param name="logger">Logger facility.</param>
    public ErrorLogger(ErrorsFolderPath errors_folder, ILogger logger) 
    {
        _errorsFolder = errors_folder;
        _logger = logger;
    }

    /// <summary>
    /// Appends an error log entry.
    /// </summary>
    /// <param name="entry">Entry data to be written.</param>
    public void Append(ErrorLogEntry entry)
    {
        StringBuilder sb = new StringBuilder(entry.FileName);

        if (!String.IsNullOrEmpty(entry.Message))
        {
            // Entry format: "file - message at timestamp Info: details" on a single line.
            sb.Append($" - {entry.Message.Trim()}");
        }

        sb.Append(" at ");
        sb.Append(entry.Timestamp.ToString());

        if (!String.IsNullOrEmpty(entry.AdditionalDetails))
        {
            sb.Append($" Info: ");
            // Only the platform newline is replaced; other line breaks remain in the entry.
            sb.Append(entry.AdditionalDetails.Trim().Replace(System.Environment.NewLine, " "));
        }

        // Append the entry to the appropriate text file
        AppendText(entry.Timestamp, sb.ToString());
    }

    /// <summary>
    /// Appends the specified log entry to the archived log file, with the directory structure "YYYYMMDD" -> same day of the timestamp.
    /// </summary>
    /// <param name="timestamp">Timestamp of the log entry.</param>
    /// <param name="entry_text">Entry text to append.</param>
    private void AppendText(DateTime timestamp, string entry_text)
    {
        // Build the directory path based off the timestamp and create that path
        // if it doesn't exist.
        var dirPath = _errorsFolder.WithDateSubFolder(timestamp);
        // The result is ignored; if the folder cannot be created, the append throws to the caller.
        DirectoryUtil.Create(dirPath, _logger);

        // Build the file path
        var filePath = PathUtil.Combine(dirPath, LOG_FILE_NAME);

        // Append to file
        Encoding encoding = FileUtil.DetectEncodingOrDefault(filePath);
        File.AppendAllLines(filePath, [entry_text], encoding);

        _logger.LogInformation(entry_text);
    }
}
