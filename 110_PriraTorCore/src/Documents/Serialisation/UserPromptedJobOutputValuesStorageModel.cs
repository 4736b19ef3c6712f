/*
 * Stores user-prompted output values: the output directory, an image base filename and an image
 * base number.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class UserPromptedJobOutputValuesStorageModel
{
	public required string OutputDirectory{ get; init; }
	public required string ImageBaseFilename{ get; init; }
	public required int ImageBaseNumber{ get; init; }
}
