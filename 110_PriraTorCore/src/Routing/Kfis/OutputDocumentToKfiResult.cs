using FluentResults;

namespace PriraTor.Core.Routing.Kfis;

/// <summary>
/// Contains the result of outputting a document through a KFI
/// </summary>
internal class OutputDocumentToKfiResult
{
	/// <summary>
	/// Outcome of output.
	/// </summary>
	public OutputDocumentToKfiOutcome Outcome { get; set; }

	/// <summary>
	/// List of errors relating to this output attempt.
	/// </summary>
	public IReadOnlyList<IError> Errors { get; init; }

	/// <summary>
	/// Path of output index files.
	/// Usually only one index file is returned by this functionality.
	/// </summary>
	public List<string> IndexFilePaths { get; init; } = new();
}
