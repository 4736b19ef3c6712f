/*
 * Groups the two masks for each of a document's two barcodes, four masks in all.
 */
namespace PriraTor.Core.Recognition.Barcode;

public class DocumentBarcodeValueMasks
{
    public required IBarcodeValueMask BarcodeMask1 { get; init; }

    public required IBarcodeValueMask BarcodeMask2 { get; init; }

    public required IBarcodeValueMask Barcode2Mask1 { get; init; }

    public required IBarcodeValueMask Barcode2Mask2 { get; init; }
}
