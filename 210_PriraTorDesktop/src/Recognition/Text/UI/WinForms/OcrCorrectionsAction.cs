namespace PriraTor.Desktop.Recognition.Text.UI.WinForms
{
    /// <summary>
    /// What the user chose in the OCR corrections form (OcrCorrections_Form.ShowForm hands it back): carry on, skip
    /// the page, skip the document, or cancel.
    /// </summary>
    internal enum OcrCorrectionsAction
    {
        None,
        SkipPage,
        SkipDocument,
        Cancel,
    }
}
