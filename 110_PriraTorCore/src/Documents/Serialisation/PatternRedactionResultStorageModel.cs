/*
 * Holds the results for one redaction pattern: the pattern, the words it redacted and an error
 * message.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class PatternRedactionResultStorageModel
{
	public required string Pattern{ get; init; }
	public required RedactionWordResultStorageModel[] RedactedWords{ get; init; }
	public required string ErrorMessage{ get; init; }
}
