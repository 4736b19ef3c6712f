using System.IO;
using System.Threading;

namespace PriraTor.RestSync.Domain.Services;

/// <summary>
/// Reads a file source's content into a stream provided by the caller.
/// </summary>
public interface IFileDataSource
{
	/// <summary>
	/// Get the file's content within <paramref name="source_path"/> and streams that content to
	/// the given <paramref name="content"/> stream.
	/// </summary>
	/// <param name="source_path">Path to the object to be streamed.</param>
	/// <param name="content">
	/// The steram for the requested object's content. You need to supply this as it has to be disposed after
    /// the caller is done reading it.
	/// </param>
	void GetFileContent(string source_path, Stream content, CancellationToken cancellation_token);
}
