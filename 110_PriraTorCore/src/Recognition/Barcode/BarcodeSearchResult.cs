/*
 * Carries the barcodes found by a search and whether the image was changed.
 */
namespace PriraTor.Core.Recognition.Barcode;

public class BarcodeSearchResult
{
    public BarcodeResult[] BarcodeResults { get; set; }

    public bool ImageWasModified { get; set; }
}
