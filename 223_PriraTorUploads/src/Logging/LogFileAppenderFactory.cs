/*
 * Builds the upload log appender for one upload and input file. The appender writes to a log file
 * and falls back to the shared logger-based appender when the file write fails, or is that logger
 * appender alone when setup throws.
 */
using System;
using System.IO;
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Uploads.Logging {

	public class LogFileAppenderFactory : IUploadLogAppenderFactory {

		public LogFileAppenderFactory(string log_folder, ILogger logger) {
			_logFolder = log_folder;
			_logger = logger;
			_loggerAppender = new LoggerAppender(logger);
		}

		public string LastLogFilePath { get; private set; }

		public IUploadLogAppender Create(UploadConfiguration upload, IUploadIndexFile input_file) {
			try {
				var log_file_path = GetLogFilePath(upload, input_file);
				// Recorded before the appender is built, so it still holds the path even if
				// construction then fails.
				LastLogFilePath = log_file_path;
				var log_file_appender = new LogFileAppender(log_file_path, _logger);
				return new UploadLogAppenderWithFallback(log_file_appender, _loggerAppender);
			}
			catch (Exception) {
				_logger.LogError("SetUploadLogPath: Can't set upload log path, so upload log messages will be sent to the debug log instead");
				return _loggerAppender;
			}
		}

		private string GetLogFilePath(UploadConfiguration upload, IUploadIndexFile input_file) {
			// An empty configured folder means the log sits beside the input file.
			var log_file_folder = String.IsNullOrEmpty(_logFolder) ? input_file.Directory : _logFolder;
			if (upload.SingleLogFile) {
				return Path.Combine(log_file_folder, upload.Name + ".log");
			}

			// Without SingleLogFile, each input file gets its own log, for example orders.csv
			// becomes orders.log.
			return Path.Combine(log_file_folder, Path.ChangeExtension(input_file.Name, "log"));
		}

		private readonly string _logFolder;
		private readonly ILogger _logger;
		private readonly LoggerAppender _loggerAppender;
	}

}
