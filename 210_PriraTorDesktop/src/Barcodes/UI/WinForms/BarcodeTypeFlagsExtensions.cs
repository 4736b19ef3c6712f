using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Barcodes.UI.WinForms;

internal static class BarcodeTypeFlagsExtensions
{
    /// <summary>
    /// True for the settings that read no barcode (none, or a page break at separator pages or a fixed page count);
    /// these are the negative values, every barcode symbology being a positive flag.
    /// </summary>
    public static bool IsNonBarcodeType(this BarcodeTypeFlags barcode_types) => (int)barcode_types < 0;
}
