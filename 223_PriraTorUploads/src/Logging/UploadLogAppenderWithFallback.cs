namespace PriraTor.Uploads.Logging {
	
	/// <summary>
	/// Implementation of <see cref="IUploadLogAppender"/> which combines a primary appender
	/// and fallback appender. The fallback appender is used if the primary appender fails 
	/// to append its messages 
	/// </summary>
	public class UploadLogAppenderWithFallback : IUploadLogAppender {

		/// <summary>
		/// Constructor
		/// </summary>
		public UploadLogAppenderWithFallback(IUploadLogAppender primary_appender, IUploadLogAppender fallback_appender) {
			_primaryAppender = primary_appender;
			_fallbackAppender = fallback_appender;
		}

		/// <inheritdoc />
		public bool AppendSuccess(string message) {
			// The fallback gets the message only when the primary returns false. Exceptions from
			// the primary are not caught here.
			if (_primaryAppender.AppendSuccess(message)) {
				return true;
			}
			// The combined result is the fallback's result, so false means both appenders failed.
			return _fallbackAppender.AppendSuccess(message);
		}

		/// <inheritdoc />
		public bool AppendFailure(string message) {
			if (_primaryAppender.AppendFailure(message)) {
				return true;
			}
			return _fallbackAppender.AppendFailure(message);
		}

		private readonly IUploadLogAppender _primaryAppender;
		private readonly IUploadLogAppender _fallbackAppender;
	}
}
