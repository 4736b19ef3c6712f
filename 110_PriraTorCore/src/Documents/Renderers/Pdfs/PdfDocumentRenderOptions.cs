/*
 * Document-level PDF output settings: metadata, watermarks, bookmarks, encryption and output
 * layout flags, plus the required per-page options. The image renderer casts the context's options
 * to this type to read PageRenderOptions.
 */
using PriraTor.Pdf;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

public class PdfDocumentRenderOptions : IRenderOptions
{
  public string? TempBuildFolder { get; set; }

  public List<string>? Keywords { get; set; }

  public string? Author { get; set; }

  public string? Title { get; set; }

  public string? Subject { get; set; }

  public IList<PdfWatermark>? Watermarks { get; set; }

  public List<PdfBookmark>? Bookmarks { get; set; }

  public PdfSecurityOptions? EncryptionOptions { get; set; }

  public required PdfPageRenderOptions PageRenderOptions { get; init; }

  public bool OutputAsSinglePages { get; set; }

  public bool Linearize { get; set; }
}
