/*
 * Bundles the page, the flow content and three layout rectangles that are handed to drawing event
 * handlers. The array constructor maps rectangles by position: index 0 goes to OuterRectangle, 1
 * to BackgroundRectangle and 2 to ContentRectangle. A null or short array leaves the unfilled
 * properties at their defaults, and entries past index 2 are ignored. Every property stays
 * settable after construction.
 */
using Mivoza.Pdf.Graphics;
// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.FlowDocument
{
    public partial class PdfFlowContentDrawEventArgs : System.EventArgs
    {
        public PdfFlowContentDrawEventArgs() { }
        public PdfFlowContentDrawEventArgs(PdfPage page, PdfVisualRectangle[] rectangles)
        {
            Page = page;
            if (rectangles != null)
            {
                if (rectangles.Length > 0) OuterRectangle = rectangles[0];
                if (rectangles.Length > 1) BackgroundRectangle = rectangles[1];
                if (rectangles.Length > 2) ContentRectangle = rectangles[2];
            }
        }
        public PdfFlowContentDrawEventArgs(PdfPage page, PdfFlowContent content) { Page = page; Content = content; }
        public PdfFlowContent Content { get; set; }
        public PdfPage Page { get; set; }
        public PdfVisualRectangle OuterRectangle { get; set; }
        public PdfVisualRectangle BackgroundRectangle { get; set; }
        public PdfVisualRectangle ContentRectangle { get; set; }
    }
}
