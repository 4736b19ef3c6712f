/*
 * Wraps an Aspose PDF document behind a small API: create an empty document or load one from a
 * file or stream, read pages, check or convert PDF/A conformance, optimise, save and dispose. Each
 * construction path ends in the private constructor, which applies the licence and builds Pages
 * over the same Aspose document. Aspose's invalid-password exception is rethrown as the toolkit's
 * own InvalidPasswordException, with the original kept as the inner exception. PdfFormatConverter
 * maps conformance levels to Aspose formats and names.
 */
using System;
using System.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Pdf.Toolkits.Aspose;

public class PdfDocument : IDisposable
{
    private readonly ILogger _logger;
    private readonly global::Aspose.Pdf.Document _document;
    private bool _isDisposed;

    private PdfDocument(ILogger logger, global::Aspose.Pdf.Document document)
    {
        LicenseUtil.EnsureLicensed();

        _logger = logger;
        _document = document;
        Pages = new PageCollection(logger, _document);
    }

    public PdfDocument(ILogger logger)
        : this(logger, new global::Aspose.Pdf.Document())
    {
    }

    public static PdfDocument FromFile(ILogger logger, string file_path)
    {
        try
        {
            var document = new global::Aspose.Pdf.Document(file_path);

            return new PdfDocument(logger, document);
        }
        catch (global::Aspose.Pdf.InvalidPasswordException ex)
        {
            throw new InvalidPasswordException(ex.Message, ex);
        }
    }

    public static PdfDocument FromStream(ILogger logger, Stream stream)
    {
        try
        {
            var document = new global::Aspose.Pdf.Document(stream);

            return new PdfDocument(logger, document);
        }
        catch (global::Aspose.Pdf.InvalidPasswordException ex)
        {
            throw new InvalidPasswordException(ex.Message, ex);
        }
    }

    public PageCollection Pages { get; }

    public bool IsPdfACompliant(PdfATypes conformance)
    {
        global::Aspose.Pdf.PdfFormat format = PdfFormatConverter.FromPdfAType(conformance);
        // Both checks are needed, because a document can be PDF/A compliant at another level. For
        // example, a compliant PDF/A-1b document gives false when asked about PDF/A-2b.
        return _document.IsPdfaCompliant && _document.PdfFormat == format;
    }

    public void ConvertToPdfA(PdfATypes conformance)
    {
        using (var stream = new MemoryStream())
        {
            global::Aspose.Pdf.PdfFormat format = PdfFormatConverter.FromPdfAType(conformance);
            // Convert writes its log to the memory stream. On failure the stream is rewound and
            // the whole log becomes the exception text, prefixed with the level's name, such as
            // "PDF/A-2b".
            if (!_document.Convert(stream, format, global::Aspose.Pdf.ConvertErrorAction.None))
            {
                stream.Position = 0;
                using (var reader = new StreamReader(stream))
                {
                    string name = PdfFormatConverter.ToName(format);
                    throw new PdfAConversionException($"PDF page failed {name} validation - " + reader.ReadToEnd());
                }
            }
        }
    }

    public void Linearise()
    {
        _logger.LogInformation("Linearising PDF pages and content");
        _document.Optimize();
    }

    public void Save(string file_path)
    {
        _logger.LogInformation($"Saving PDF to file '{file_path}'");
        _document.Save(file_path);
    }

    public void Save(Stream stream)
    {
        _logger.LogInformation("Saving PDF to stream");
        _document.Save(stream);
    }

    /// <summary>
    /// The flag makes repeated Dispose calls do nothing. The Aspose document is released only when
    /// disposing is true.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                _document.Dispose();
            }

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
