    using PriraTor.Core.Common.Notifications;
using PriraTor.Core.IO;
using PriraTor.Pdf.Toolkits.Aspose;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Renderers.Text;

public sealed class PdfDocumentToTextFormatConverter(ILogger logger, IEventNotifier event_notifier)
{
    private readonly ILogger _logger = logger;

    private readonly IEventNotifier _eventNotifier = event_notifier;

    /// <summary>
    /// Converts a PDF to a new format (MS Word / Excel, RTF or plain text). This will throw 
    /// an exception if the target extension is not supported, and returns false if the
    /// conversion fails. The converted document will be saved to the target path.
    /// <para>If the target file exists it will be deleted before the conversion is attempted.</para>
    /// </summary>
    /// <param name="source_file_path">The source PDF.</param>
    /// <param name="target_file_path">The target converted document to create.</param>
    public bool Convert(string source_file_path, string target_file_path)
    {
        // "Report.DOCX" gives "docx"; a path without an extension gives "", which the converter
        // switch rejects.
        string target_extension = Path.GetExtension(target_file_path).TrimStart(['.']).ToLowerInvariant();

        // The converter is created before anything is deleted, so an unsupported extension throws
        // and leaves an existing target untouched.
        IPdfDocumentToTextFormatConverter converter = CreateConverter(target_extension);

        // File.Delete does nothing when the file is absent, so the existence check that follows is
        // what catches a delete that silently failed.
        File.Delete(target_file_path);

        if (File.Exists(target_file_path))
        {
            _eventNotifier.NotifyWarning(new NotificationEvent("Unable to delete file at target path: " + target_file_path, string.Empty));
            return false;
        }

        // Conversion errors are logged and swallowed; the caller sees them only as a false return.
        try
        {
            using FileStream source_stream = new(source_file_path, FileMode.Open, FileAccess.Read, FileShare.Read);
            using FileStream target_stream = new(target_file_path, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None);

            converter.Convert(source_stream, target_stream);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            // Removes any partial output so the existence check below reports failure.
            FileDeleter.Instance.Delete(target_file_path);
        }

        // Success is judged by the file existing, so a converter that writes an empty file still
        // counts as success.
        if (File.Exists(target_file_path))
        {
            _logger.LogInformation("Successfully created output file: {FilePath}", target_file_path);
            return true;
        }

        _logger.LogWarning("Unable to locate target file: {FilePath}", target_file_path);
        return false;
    }

    /// <summary>
    /// Only these six lowercase extensions are accepted; any other throws ArgumentException.
    /// </summary>
    private IPdfDocumentToTextFormatConverter CreateConverter(string extension)
        => extension switch
        {
            "doc" => new PdfDocumentToOfficeFormatConverter(_logger, OfficeOutputFormats.Doc),
            "docx" => new PdfDocumentToOfficeFormatConverter(_logger, OfficeOutputFormats.Docx),
            "rtf" => new PdfDocumentToRichTextFormatConverter(_logger),
            "txt" => new PdfDocumentToPlainTextConverter(_logger),
            "xls" => new PdfDocumentToOfficeFormatConverter(_logger, OfficeOutputFormats.Xls),
            "xlsx" => new PdfDocumentToOfficeFormatConverter(_logger, OfficeOutputFormats.Xlsx),
            _ => throw new ArgumentException($"Output extension '{extension}' is not supported"),
        };
}
