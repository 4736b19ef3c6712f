/*
 * Records redaction on one page: outcome, page number, save path, per-pattern results and an error
 * message, all required, although the strings may be null.
 */
using PriraTor.Core.Imaging.Annotations;

namespace PriraTor.Core.Documents.Serialisation;

public class PageRedactionResultStorageModel
{
	public required RedactWordsOutcome Outcome{ get; init; }
	public required int PageNumber{ get; init; }
	public required string SavePath{ get; init; }
	public required PatternRedactionResultStorageModel[] RedactedSnippets{ get; init; }
	public required string ErrorMessage{ get; init; }
}
