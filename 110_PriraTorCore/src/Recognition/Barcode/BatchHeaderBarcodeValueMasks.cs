/*
 * Pairs the two value masks applied to batch header barcodes.
 */
namespace PriraTor.Core.Recognition.Barcode;

public class BatchHeaderBarcodeValueMasks
{
    public required IBarcodeValueMask BarcodeMask1 { get; init; }

    public required IBarcodeValueMask BarcodeMask2 { get; init; }
}
