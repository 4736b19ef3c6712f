using System;
using System.Collections.Generic;
using System.IO;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Download
{
	/// <summary>
	/// Download result that owns ContentStream; dispose it once the content has been read.
	/// </summary>
	public class GetContentStreamResult : ActionResult, IDisposable
	{
		private bool _isDisposed;

		public GetContentStreamResult()
		{				
		}

		/// <summary>
		/// A single error is always wrapped in a one-element array; ContentStream stays null.
		/// </summary>
		public GetContentStreamResult(StatusCodes status, string? error)
			:this(status, [error!])
		{			
		}

		public GetContentStreamResult(StatusCodes status, IEnumerable<string>? errors)
		{
			Status = status;
			Errors = errors;
		}

		/// <summary>
		/// Name of the file associated with the content stream.
		/// </summary>
		public string? FileName { get; set; }

		/// <summary>
		/// The  content length.
		/// </summary>
		public long ContentLength { get; set; }

		/// <summary>
		/// The stream content from the remote data source.
		/// </summary>
		public Stream? ContentStream { get; set; }

		/// <summary>
		/// Safe to call more than once; only the first call disposes the stream.
		/// </summary>
		public void Dispose()
		{
			if (!_isDisposed)
			{
				ContentStream?.Dispose();
				_isDisposed = true;
			}
		}
	}
}
