/*
 * Writes each upload log message, success or failure alike, as one line appended to a file. Both
 * public methods share AppendFile, which creates the file's directory through DirectoryUtil on
 * every call. It returns true only after the line is written; any directory result other than
 * Success, or any exception, gives false, and exceptions are logged rather than thrown.
 */
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using System;
using System.IO;

namespace PriraTor.Uploads.Logging;

public class LogFileAppender : IUploadLogAppender
{
    private readonly string _directory;
    private readonly string _filePath;
    private readonly ILogger _logger;

    public LogFileAppender(string file_path, ILogger logger)
    {
        _filePath = file_path;
        _logger = logger;
        _directory = Path.GetDirectoryName(file_path);
    }

    public bool AppendSuccess(string message)
    {
        return AppendFile(message);
    }

    public bool AppendFailure(string message)
    {
        return AppendFile(message);
    }

    private bool AppendFile(string message)
    {
        try
        {
            if (DirectoryUtil.Create(_directory, _logger) == FileSystemResult.Success)
            {
                // The writer is opened and disposed for each message, so the file is not held open
                // between appends.
                using (var writer = new StreamWriter(_filePath, append: true))
                {
                    writer.WriteLine(message);
                    return true; // data written
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return false; // data not written
    }
}
