using System;
using System.Collections.Generic;
using System.IO;

namespace PriraTor.Connectors.Sdk.Service.Actions.Download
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
		[System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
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
		/// The form the QuabeVex Content Manager connector (221) answers in: the content is a temporary file, read as
		/// the ContentStream and deleted when it is closed.
		/// </summary>
		public GetContentStreamResult(StatusCodes status, FileStreamResult file)
		{
			Status = status;
			if (file?.TempFileName == null)
				return;
			var disposition = string.IsNullOrEmpty(file.ContentDisposition) ? null : System.Net.Http.Headers.ContentDispositionHeaderValue.Parse(file.ContentDisposition);
			FileName = disposition?.FileNameStar ?? disposition?.FileName?.Trim('"');
			ContentType = file.ContentType;
			ContentStream = new FileStream(file.TempFileName, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete, 4096, FileOptions.DeleteOnClose);
			ContentLength = ContentStream.Length;
		}

		/// <summary>
		/// The content's media type, where the connector gives it.
		/// </summary>
		public string? ContentType { get; set; }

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
