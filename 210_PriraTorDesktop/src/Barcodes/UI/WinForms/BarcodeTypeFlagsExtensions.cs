using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Barcodes.UI.WinForms;

internal static class BarcodeTypeFlagsExtensions
{
    /// <summary>
    /// True for the settings that read no barcode (none, or a page break at separator pages or a fixed page count);
    /// these are the negative values, every barcode symbology being a positive flag.
    /// </summary>
    public static bool IsNonBarcodeType(this BarcodeTypeFlags barcode_types) => (int)barcode_types < 0;

    /// <summary>
    /// True for a mask of symbologies: any type bit set, and none of the sentinels (unknown, the page breaks and
    /// the other negative choices, all between -1 and -16). A mask holding bit 31 is negative and still regular.
    /// </summary>
    public static bool IsRegularBarcodeType(this BarcodeTypeFlags barcode_types) => (int)barcode_types > 0 || (int)barcode_types < -16;
}
