/*
 * Lists the barcode types that can be requested for printing, ending with Unknown; no values are
 * set, so each member's number is its position from zero and inserting one shifts every later
 * value.
 */
namespace PriraTor.Core.Barcodes
{
    public enum PrintableBarcodeType
    {
        Code39Narrow,
        Code39ExtendedNarrow,
        Code39Wide,
        Code39ExtendedWide,
        Industry2of5,
        Interleaved2of5,
        CodabarRationalized,
        Code128A,
        Code128B,
        Code128C,
        Code128,
        UpcA,
        UpcE,
        Ean8,
        Ean13,
        Ean128,
        Code93,
        Code93Extended,
        PatchCode,
        Pdf417,
        DataMatrix,
        Unknown
    }
}
