using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Barcodes.UI.WinForms;

/// <summary>
/// The scan barcode choices that are no symbology, cast into <see cref="BarcodeTypeFlags"/> for the barcode type
/// list: None (no barcode read, as BarcodeTypeFlags.None) and the Macro PDF separator and start sheets, below the
/// other negative sentinels so no type bit is taken.
/// </summary>
internal enum BarcodeTypeFlagsCustom
{
    None = BarcodeTypeFlags.None,
    BarcodeMacroPdfSeparator = -12,
    BarcodeMacroPdfStart = -13,
}
