/*
 * Owns the document and metadata file streams that are opened elsewhere for one record revision.
 * Dispose closes both streams and leaves the files on disk. Delete instead calls
 * StreamHelper.SetStreamToBeDeletedOnClose on each stream and then disposes it, logging rather
 * than throwing on failure, so a failure with one file doesn't stop the other.
 */
using System.Security.AccessControl;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Import;

internal sealed class RecordRevisionFileBundle : IDisposable
{
	private readonly ILogger _logger;
	private bool _isDisposed;

	public RecordRevisionFileBundle(
		long record_uri,
		int revision_number,
		FileStream document_stream,
		FileStream metadata_stream,
		ILogger logger)
	{
		// Nulls are rejected up front, so Delete and Dispose never need null checks.
		_logger = logger ?? throw new ArgumentNullException(nameof(logger));

		RecordUri = record_uri;
		RevisionNumber = revision_number;
		DocumentStream = document_stream ?? throw new ArgumentNullException(nameof(document_stream));
		MetadataStream = metadata_stream ?? throw new ArgumentNullException(nameof(metadata_stream));
	}

	public long RecordUri { get; }
	public int RevisionNumber { get; }
	public FileStream DocumentStream { get; }
	public FileStream MetadataStream { get; }

	public void Delete()
	{
		DeleteAndCloseFileStreamNoThrow(DocumentStream);
		DeleteAndCloseFileStreamNoThrow(MetadataStream);
	}

	private void DeleteAndCloseFileStreamNoThrow(FileStream file_stream)
	{
		try
		{
			var streamHelper = new StreamHelper(_logger);

			streamHelper.SetStreamToBeDeletedOnClose(file_stream);

			file_stream.Dispose();
		}
		catch (Exception exception)
		{
			_logger.LogError("Delete file stream {Path} failed. Ex={ex}", file_stream.Name, exception);
		}
	}

	#region IDisposable support

	/// <summary>
	/// Calling Dispose after Delete disposes the streams a second time, which FileStream permits;
	/// _isDisposed only guards repeated calls of this method.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if (!_isDisposed)
		{
			if (disposing)
			{
				DocumentStream.Dispose();
				MetadataStream.Dispose();
			}

			_isDisposed = true;
		}
	}

	public void Dispose()
	{
		// Do not change this code. Put cleanup code in Dispose(bool disposing) above.
		Dispose(true);

		GC.SuppressFinalize(this);
	}

	#endregion
}
