/*
 * Stores a recognised word as its letters, with optional corrected text.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class RecognitionWordStorageModel
{
	public required RecognitionLetterStorageModel[] Letters{ get; init; }
	public string CorrectedText{ get; init; }
}
