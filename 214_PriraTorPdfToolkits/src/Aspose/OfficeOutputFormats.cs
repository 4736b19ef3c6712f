namespace PriraTor.Pdf.Toolkits.Aspose;

/// <summary>
/// These are the Office targets supported by PdfDocumentToOfficeFormatConverter.
/// </summary>
public enum OfficeOutputFormats
{
    Doc,
    DocX,
    Xls,
    XlsX
}
