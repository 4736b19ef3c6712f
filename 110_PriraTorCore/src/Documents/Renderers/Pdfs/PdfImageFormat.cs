/*
 * Page image compression settings: a lossless flag and a JPEG quality.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

public class PdfImageFormat
{
  public bool LosslessCompression { get; set; }

  public int JpegQuality { get; set; }
}
