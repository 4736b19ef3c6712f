namespace PriraTor.Pdf.Toolkits.Aspose;

/// <summary>
/// These are the Office targets supported by PdfDocumentToOfficeFormatConverter.
/// </summary>
public enum OfficeOutputFormats
{
    Doc,
    DocX,
    Xls,
    XlsX,
    // Names Core (110) uses; new members.
    Docx = DocX,
    Xlsx = XlsX,
}
