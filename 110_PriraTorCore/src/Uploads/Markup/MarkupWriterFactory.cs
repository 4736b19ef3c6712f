/*
 * Picks a markup writer by file extension. PDF gets a PDF writer, and TIF or TIFF gets a TIFF
 * writer that also receives the memory services. IsSupported accepts the same three extensions, so
 * checking it first avoids the NotSupportedException from Create.
 */
using Microsoft.Extensions.Logging;

using PriraTor.Uploads.Markup;
using PriraTor.Core.Abstractions;
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Uploads.Markup;


public class MarkupWriterFactory : IMarkupWriterFactory
{
    private readonly IMemoryServices _memoryServices;
    private readonly ILogger _logger;


    public MarkupWriterFactory(IMemoryServices memory_services, ILogger logger)
    {
        _memoryServices = memory_services;
        _logger = logger;
    }


    public IMarkupWriter Create(UploadConfiguration upload, string file_extension)
    {
        // A leading dot is trimmed and case is ignored, so ".TIFF" and "tif" both select the TIFF
        // writer. TrimStart removes every leading dot, so "..pdf" also maps to PDF.
        return file_extension.TrimStart('.').ToLowerInvariant() switch
        {
            "pdf" => new PdfMarkupWriter(upload, _logger),
            "tif" => new TiffMarkupWriter(upload, _memoryServices, _logger),
            "tiff" => new TiffMarkupWriter(upload, _memoryServices, _logger),
            _ => throw new NotSupportedException($"File extension {file_extension} is not supported")
        };
    }


    public bool IsSupported(string file_extension)
    {
        return file_extension.TrimStart('.').ToLowerInvariant() switch
        {
            "pdf" => true,
            "tif" => true,
            "tiff" => true,
            _ => false
        };
    }
}
