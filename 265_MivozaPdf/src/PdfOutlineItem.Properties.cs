// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf
{
    partial class PdfOutlineItem
    {
        internal global::Mivoza.Pdf.Graphics.PdfRgbColor Color { get; set; }
        internal PdfOutlineItemVisualStyle VisualStyle { get; set; }
    }
}
