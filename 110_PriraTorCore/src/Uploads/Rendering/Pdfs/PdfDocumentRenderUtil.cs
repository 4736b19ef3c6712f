/*
 * Maps upload settings onto PDF document and page render options. The document level gets an empty
 * keyword list, takes linearization from FastOpenPdf, and nests the page options, which carry the
 * format, the JPEG quality and a text-searchable flag.
 */
using System.Collections.Generic;

using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Drawing;
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Uploads.Rendering.Pdfs;


/// <summary>
/// Extensions for configuring PDF renderer options using upload entity settings.
/// </summary>
public static class PdfDocumentRenderUtil
{
    public static PdfDocumentRenderOptions PdfDocumentRenderOptionsFromUpload(UploadConfiguration upload)
    {
        return new PdfDocumentRenderOptions
        {
            Keywords = new List<string>(),
            PageRenderOptions = PdfPageRenderOptionsFromUpload(upload),
            Linearize = upload.FastOpenPdf
        };
    }


    public static PdfPageRenderOptions PdfPageRenderOptionsFromUpload(UploadConfiguration upload)
    {
        // Text searchable is on only when ConvertFileFormatTo equals "PDF Text Searchable",
        // ignoring case. Both resolution limits are set to Dpi(0).
        return new PdfPageRenderOptions
        {
            TextSearchable = string.Equals(upload.ConvertFileFormatTo, "PDF Text Searchable", StringComparison.CurrentCultureIgnoreCase),
            Format = upload.PdfFormat,
            ImageFormat = PdfImageFormatFromUpload(upload),
            ResolutionMinimumLimit = new Dpi(0),
            ResolutionMaximumLimit = new Dpi(0)
        };
    }


    public static PdfImageFormat PdfImageFormatFromUpload(UploadConfiguration upload)
    {
        return new PdfImageFormat
        {
            JpegQuality = upload.PdfJpegQuality
        };
    }
}
