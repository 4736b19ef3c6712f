// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Content
{
    partial class PdfTextGlyphCollection
    {
        internal void AllocatePath(int index, global::Mivoza.Pdf.Content.PdfTextGlyph glyph) => InsertGlyph(index, glyph);
        internal void SortCommand(int index) => RemoveGlyphAt(index);
        internal void GenerateContext(int index, global::Mivoza.Pdf.Content.PdfTextGlyph glyph) => InsertGlyph(index, glyph);
        internal void BuildDrive(int index) => RemoveGlyphAt(index);
    }
}
