    using Aspose.Words;
using PriraTor.Pdf.Toolkits.Aspose;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Renderers.Text;

/// <summary>
/// Produces RTF by first converting the PDF to DOCX, then re-saving that DOCX as RTF.
/// </summary>
public sealed class PdfDocumentToRichTextFormatConverter(ILogger logger) : IPdfDocumentToTextFormatConverter
{
    private readonly ILogger _logger = logger;

    private static void EnsureLicenseUnlocked()
    {
        new global::Aspose.Words.License().SetLicense("Aspose.Total.lic");
    }

    public void Convert(Stream source_stream, Stream output_stream)
    {
        EnsureLicenseUnlocked();

        // The temp file is deleted when the stream is closed, so no file is left behind in the temp
        // folder.
        string path = Path.GetTempFileName();

        using FileStream file_stream = new(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);

        PriraTor.Pdf.Toolkits.Aspose.PdfDocumentToOfficeFormatConverter converter = new(_logger);

        converter.Convert(source_stream, file_stream, OfficeOutputFormats.Docx);

        // Flush and rewind are needed so the DOCX load reads the whole intermediate file from the
        // start.
        file_stream.Flush();
        file_stream.Position = 0;

        _logger.LogInformation("Opening DOCX from stream");

        // Load from stream (simple case)
        Document doc = new(file_stream);

        _logger.LogInformation("Converting DOCX to RTF");

        doc.Save(output_stream, SaveFormat.Rtf);
    }
}
