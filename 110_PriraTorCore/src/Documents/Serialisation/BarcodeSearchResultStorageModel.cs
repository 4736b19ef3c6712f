/*
 * Serialisable barcode search outcome: the barcodes found, plus an image-modified flag.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class BarcodeSearchResultStorageModel
{
    public BarcodeResultStorageModel[] BarcodeResults { get; set; }
    public bool ImageWasModified { get; set; }
}
