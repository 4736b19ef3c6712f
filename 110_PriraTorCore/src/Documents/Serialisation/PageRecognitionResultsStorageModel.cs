/*
 * Groups a page's recognition results: barcodes, a forms recognition match, and separate redaction
 * results for import and output, any of which may be null.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class PageRecognitionResultsStorageModel
{
	public PageBarcodeResultsStorageModel Barcode{ get; init; }
	public RecognitionFormMatchStorageModel FormsRecognition{ get; init; }
	public PageRedactionResultStorageModel ImportRedactionResult{ get; init; }
	public PageRedactionResultStorageModel OutputRedactionResult{ get; init; }
}
