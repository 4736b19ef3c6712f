using PriraTor.Placeholders;

namespace PriraTor.Desktop.Barcodes.UI.WinForms;

internal partial class BarcodePrinting_Form
{
    /// <summary>
    /// The short form: the image is redrawn only when changes were made.
    /// </summary>
    private bool ValidateAndDisplayBarcode(BarcodeDetails_Struct current_barcode) => ValidateAndDisplayBarcode(current_barcode, false);

    /// <summary>
    /// The named form the auto print action uses (isAutomation: an unattended import).
    /// </summary>
    private Task Import(bool isAutomation, CancellationToken? cancellation_token) => Import(isAutomation, cancellation_token ?? CancellationToken.None);

    /// <summary>
    /// The short form the job buttons use: the named print template, with no value or header given.
    /// </summary>
    internal DialogResult ShowBarcodePrintingForm(IWin32Window owner, PlaceholderReplacer placeholder_replacer, string barcode_name)
        => ShowBarcodePrintingForm(owner, placeholder_replacer, barcode_name, string.Empty, string.Empty, string.Empty);
}
