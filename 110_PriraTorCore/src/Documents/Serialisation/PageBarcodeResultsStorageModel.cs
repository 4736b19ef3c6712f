/*
 * Holds a page's barcode search results: one for a batch header and two document results, each of
 * which may be null.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class PageBarcodeResultsStorageModel
{
	public BarcodeSearchResultStorageModel BatchHeaderResult{ get; init; }
	public BarcodeSearchResultStorageModel DocumentResult1{ get; init; }
	public BarcodeSearchResultStorageModel DocumentResult2{ get; init; }
}
