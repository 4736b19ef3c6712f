// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics.FormattedContent
{
    partial class TocPageNumberBlock
    {
        internal TocPageNumberBlock(string p0, global::Mivoza.Pdf.Graphics.PdfFont p1) { }
        internal global::Mivoza.Pdf.Graphics.PdfBrush TextColor { get; set; }
        internal char EntryFiller { get; set; }
        internal global::Mivoza.Pdf.Actions.PdfGoToAction Action { get; set; }
        internal global::Mivoza.Pdf.LogicalStructure.PdfStructureElement StructureElement { get; set; }
    }
}
