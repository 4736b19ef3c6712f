using PriraTor.Configuration.Models;

namespace PriraTor.Uploads.Logging {

	/// <summary>
	/// <see cref="IUploadLogAppenderFactory"/> which just returns <see cref="NullUploadLogAppender.Instance"/>.
	/// Handy if you don't really want to keep a record of upload log messages sent
	/// </summary>
	public class NullUploadLogAppenderFactory : IUploadLogAppenderFactory {
		/// <summary>
		/// Shared singleton. Every Create call returns the same NullUploadLogAppender.Instance,
		/// whatever the upload or index file.
		/// </summary>
		public static NullUploadLogAppenderFactory Instance { get; } = new NullUploadLogAppenderFactory();

		private NullUploadLogAppenderFactory() { }

		public IUploadLogAppender Create(UploadConfiguration upload, IUploadIndexFile input_file) {
			return NullUploadLogAppender.Instance;
		}
	}

}
