using PriraTor.Core.Common;
using PriraTor.Core.IO;
using PriraTor.IO;
using PriraTor.IO.Compression;
using Microsoft.Extensions.Logging;
using System;
using System.IO;

namespace PriraTor.Core.Logging
{
    /// <summary>
    /// Manages the creation of summary logs and other log related activities.
    /// </summary>
    internal class SummaryLog
    {
        private readonly string _logFilePath;
        private readonly ILogger _logger;

        public SummaryLog(string log_file_path, ILogger logger)
        {
            _logFilePath = log_file_path;
            _logger = logger;
        }

        /// <summary>
        /// Create the log zip if it is enabled, with the option of creating a summary zip instead if it is too large, or none at all if log is too large
        /// </summary>
        /// <param name="mb_limit">Optional limit in MB that the log zip is expected to be under, it will default to using a summary zip instead of exceding this limit</param>
        /// <returns>
        /// <item>File Paths to log zip, or empty string if it exceeds limit or is not generated</item>
        /// <item>Is log zip, true means it is real logs, false means it is summary zip</item>
        /// </returns>
        public (string, bool) GetZippedLogOrSummaryLog(int mb_limit = 0)
        {
            // The zip name comes from the log file name, e.g. "app.log" gives "app_log.zip" in the
            // temp folder; any old copy is deleted first.
            var zipFilePath = PathUtil.Combine(ApplicationInstance.TempFolder, Path.GetFileNameWithoutExtension(_logFilePath) + "_log.zip");
            ((SafeFileDeleter)FileDeleter.Instance).Delete(zipFilePath);

            //If normal logging is not enabled, we will use the summary log instead
            if(OILogController.Instance.GetLoggerEnabled("File") && File.Exists(_logFilePath))
            {
                using(var zip = new ZipArchive(zipFilePath, ZipArchiveMode.Create))
                {
                    // The full log is zipped only when the logger with id "File" is enabled and
                    // the file exists.
                    zip.AddFile(_logFilePath, null);
                }

                // The limit is compared in bytes: a limit of 10 means 10*1024*1024 = 10485760
                // bytes. Zero or less means no limit. The product overflows int above 2047 MB.
                if(mb_limit > 0 && new FileInfo(zipFilePath).Length > mb_limit * 1024 * 1024)
                {
                    _logger.LogWarning($"Zipped log is greater than limit of {mb_limit}mb - using summary log instead");
                    ((SafeFileDeleter)FileDeleter.Instance).Delete(zipFilePath);
                }
                else if(File.Exists(zipFilePath))
                {
                    return (zipFilePath, true);
                }
            }

            // Reached when the full log is not used, is over the limit, or the zip was not
            // created.
            var summaryFile = Generate();
            if(!string.IsNullOrEmpty(summaryFile))
            {
                using(var zip = new ZipArchive(zipFilePath, ZipArchiveMode.Create))
                {
                    zip.AddFile(summaryFile, null);
                }

                if(File.Exists(zipFilePath))
                { //success
                    ((SafeFileDeleter)FileDeleter.Instance).Delete(summaryFile);
                }

            }

            if(!File.Exists(zipFilePath))
                { //failure
                zipFilePath = string.Empty;
            }

            // The flag is false on every path that reaches here, including the empty-path failure.
            return (zipFilePath, false);
        }

        /// <summary>
        /// Create summary log file to email to support as we outlog cannot be emailed, either directly or through a ZIP, due to it's noncompressable nature
        /// </summary>
        /// <returns>The saved summary log file path or empty string if it failed</returns>
        private string Generate()
        {
            //Save summary log to file for emailing and return path to that
            try
            {
                var logPath = PathUtil.Combine(ApplicationInstance.TempFolder, Path.GetFileNameWithoutExtension(_logFilePath) + "_summary.log");
                ((SafeFileDeleter)FileDeleter.Instance).Delete(logPath);

                var logFileLoggerId = "summary";
                var logFileLogger = new FileLogger(logFileLoggerId, OILogController.Instance)
                {
                    LogsToKeep = 1,
                    FilePath = logPath
                };

                try
                {
                    // The final true argument appears to make the manager write existing events to
                    // the new logger while attaching; the logger is then removed straight away, so
                    // only that replay ends up in the file.
                    OILogController.Instance.AttachLogger(logFileLogger, LogLevel.Debug, true, false);
                }
                finally
                {
                    // Removed in finally so a failed attach cannot leave the temporary "summary"
                    // logger attached.
                    OILogController.Instance.RemoveLogger(logFileLoggerId);
                }

                return File.Exists(logPath) ? logPath : string.Empty;
            }
            catch(Exception e)
            {
                _logger.LogError("{ex}", e);
                return string.Empty;
            }
        }
    }
}
