namespace PriraTor.Uploads.Logging {

	/// <summary>
	/// <see cref="IUploadLogAppender"/> which just discards log messages sent to it.
	/// Handy if you don't really want to keep a record of upload log messages
	/// </summary>
	public class NullUploadLogAppender : IUploadLogAppender {
		/// <summary>
		/// Shared singleton. The constructor is private, so use this instance.
		/// </summary>
		public static NullUploadLogAppender Instance { get; } = new NullUploadLogAppender();

		private NullUploadLogAppender() {}

		/// <summary>
		/// Returns true so callers treat discarded messages as logged.
		/// </summary>
		public bool AppendFailure(string message) {
			return true;
		}

		public bool AppendSuccess(string message) {
			return true;
		}
	}

}
