/*
 * Stores batch-level job state: visited page Guids and image density details are required, while
 * the fixed page count, prompted output values and combined output path may be left null.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class JobBatchExtendedProperties
{
	public required Guid[] VisitedPages{ get; init; }
	public required ImageDensityDetailsStorageModel[] ImageDensityDetails{ get; init; }
	public int? UserPromptedFixedPageCount{ get; init; }
	public UserPromptedJobOutputValuesStorageModel UserPromptedJobOutputValues{ get; init; }
	public string CombinedOutputFilePath{ get; init; }
}
