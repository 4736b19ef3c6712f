/*
 * Names a recognition form and its Kfi string, both required.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class RecognitionFormTypeStorageModel
{
	public required string RecognitionFormName{ get; init; }
	public required string RecognitionFormKfi{ get; init; }
}
