using Mivoza.Pdf.Graphics.Text;

namespace PriraTor.WebApps.Pdf.Graphics;

/// <summary>
/// This holds only the text rendering mode. The copy constructor is used when q saves the state.
/// </summary>
internal sealed class PdfGraphicsState
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="PdfGraphicsState" /> class.
    /// </summary>
    public PdfGraphicsState()
    {
        // Fill is the PDF default rendering mode at the start of a content stream.
        TextRenderingMode = PdfTextRenderingMode.Fill;
    }
    
    /// <summary>
    ///     Initializes a new instance of the <see cref="PdfGraphicsState" /> class.
    /// </summary>
    /// <param name="source">The source.</param>
    public PdfGraphicsState(PdfGraphicsState source)
    {
        TextRenderingMode = source.TextRenderingMode;
    }
    
    public PdfTextRenderingMode TextRenderingMode { get; set; }
}
