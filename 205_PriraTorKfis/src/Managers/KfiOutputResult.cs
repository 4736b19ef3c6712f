/*
 * Result of producing output, listing regular, grid and exception index files along with success
 * and failure details. SkipUpload is the only flag that stays settable after creation.
 */
namespace PriraTor.Kfis.Managers;

using Models;
using System.Linq;
using System.Collections.Generic;

public class KfiOutputResult
{
	public bool Success { get; init; }
	public bool SkipUpload { get; set; }
	public string? FailureReason { get; init; }
	public IReadOnlyList<KfiOutputIndexFile>? IndexFiles { get; init; }
	public IReadOnlyList<GridOutputIndexFile>? GridIndexFiles { get; init; }
	public ExceptionIndexFile? ExceptionIndexFile { get; init; }
	/// <summary>
	/// Collects paths in a fixed order: regular index files, then grid index files, then the
	/// exception file. Any part that is null is skipped, so the result is an empty list when all
	/// three are null.
	/// </summary>
	public IReadOnlyList<string> IndexFilePathsCombined()
	{
		var index_file_paths = new List<string> ();

		if(IndexFiles != null)
		{
			index_file_paths.AddRange (IndexFiles.Select (x => x.Path));
		}

		if(GridIndexFiles != null)
		{
			index_file_paths.AddRange(GridIndexFiles.Select (x => x.Path));
		}

		if (ExceptionIndexFile != null)
		{
			index_file_paths.Add (ExceptionIndexFile.Path);
		}

		return index_file_paths;
	}
}
