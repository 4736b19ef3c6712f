// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
using Mivoza.Pdf;
namespace Mivoza.Pdf.Content
{
    partial class PdfContentParser
    {
        internal PdfContentParser() : this((PdfContentStreamContainer)null) { }
        /// <summary>A parser that starts from a copy of the given graphics state (form XObjects, patterns).</summary>
        internal PdfContentParser(global::Mivoza.Pdf.Graphics.PdfGraphicsState initialGraphicsState)
            : this((PdfContentStreamContainer)null)
        {
            if (initialGraphicsState != null)
            {
                this.graphicsState.Clear();
                this.graphicsState.Push(new global::Mivoza.Pdf.Graphics.PdfGraphicsState(initialGraphicsState));
            }
        }
    }
}
