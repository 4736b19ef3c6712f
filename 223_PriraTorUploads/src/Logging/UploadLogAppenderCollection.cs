using System.Collections.Generic;

namespace PriraTor.Uploads.Logging {
	
	/// <summary>
	/// Simple implementation of <see cref="IUploadLogAppender"/> which forwards log messages onto
	/// each of its child <see cref="IUploadLogAppender"/> instances  
	/// </summary>
	public class UploadLogAppenderCollection : IUploadLogAppender {
				
		/// <summary>
		/// Constructor allows list of child <see cref="IUploadLogAppender"/> instances to be passed as params 
		/// </summary>
		public UploadLogAppenderCollection(params IUploadLogAppender[] collection) {
			// The params array is kept as passed, not copied.
			_collection = collection;
		}

		/// <inheritdoc />
		public bool AppendSuccess(string message) {
			// Each child's result is ignored and true is always returned. A failing child neither
			// stops the others nor shows up to the caller.
			foreach (var appender in _collection) {
				appender.AppendSuccess(message);
			}
			return true;
		}

		/// <inheritdoc />
		public bool AppendFailure(string message) {
			foreach (var appender in _collection) {
				appender.AppendFailure(message);
			}
			return true;
		}

		private readonly IList<IUploadLogAppender> _collection;
	}
}
