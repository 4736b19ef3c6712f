/*
 * Links one redacted recognised word to the search profile that matched it, its page number and an
 * error message.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class RedactionWordResultStorageModel
{
	public required RecognitionWordStorageModel RecognitionWord{ get; init; }
	public required SearchProfileStorageModel SearchProfile{ get; init; }
	public required int PageNumber{ get; init; }
	public required string ErrorMessage{ get; init; }
}
