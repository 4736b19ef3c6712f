/*
 * Sends upload messages to the logger, successes as information and failures as warnings, and
 * always reports true, so a fallback placed behind it is never called.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Uploads.Logging {
	public class LoggerAppender : IUploadLogAppender {

		public LoggerAppender(ILogger logger) {
			_logger = logger;
		}

		public bool AppendSuccess(string message) {
			_logger.LogInformation(message);
			return true;
		}

		public bool AppendFailure(string message) {
			_logger.LogWarning(message);
			return true;
		}

		private readonly ILogger _logger;

	}
}
