/*
 * Settings for writing an exception document: the target folder, which exception files to write,
 * and the naming delimiter and optional suffix. It also holds the original and imported source
 * files, whether to output the original imported file, and whether to keep the created date.
 */
namespace PriraTor.Kfis.Managers;

using Configuration.Models;
using PriraTor.Documents;
using IO;

public class OutputExceptionDocumentOptions
{
	public required string ExceptionFolderPath { get; init; }
	public required bool OutputOriginalImportedFile { get; init; }
	public required KfiExceptionFiles ExceptionFiles { get; init; }
	public required string BaseFileNameDelimiter { get; init; }
	public string? BaseFileNameSuffix { get; set; }
	public required ISourceFile OriginalFile { get; init; }
	public required ISourceFile ImportedIndexFile { get; init; }
	public required BuildDocumentNameCompletedDelegate BuildDocumentNameCompletedCallback { get; init; }
	public bool MaintainCreatedDate { get; init; }

	/// <summary>
	/// The required BuildDocumentNameCompletedCallback takes the built file name as its only
	/// argument.
	/// </summary>
	public delegate void BuildDocumentNameCompletedDelegate (string file_name);
}
