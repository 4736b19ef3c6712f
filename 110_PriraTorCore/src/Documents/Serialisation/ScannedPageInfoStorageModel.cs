/*
 * Records one scanned page: its number, its location, the capture time as a string, and MicrValue.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class ScannedPageInfoStorageModel
{
	public required int PageNumber{ get; init; }
	public required string Location{ get; init; }
	public required string CapturedAt{ get; init; }
	public required string MicrValue{ get; init; }
}
