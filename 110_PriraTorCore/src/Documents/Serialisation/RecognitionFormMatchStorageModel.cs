/*
 * Stores the matched form type, whether pages need rotating, and the starting page number.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class RecognitionFormMatchStorageModel
{
	public RecognitionFormTypeStorageModel MatchedFormType{ get; init; }
	public bool RotatePagesRequired{ get; init; }
	public int StartingPageNumber{ get; init; }
}
