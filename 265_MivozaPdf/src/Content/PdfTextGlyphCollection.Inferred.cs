// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Content
{
    partial class PdfTextGlyphCollection
    {
        internal void AllocatePath(int p0, global::Mivoza.Pdf.Content.PdfTextGlyph p1) { throw new global::System.NotSupportedException("PdfTextGlyphCollection.AllocatePath is not available in this build."); }
        internal void SortCommand(int p0) { throw new global::System.NotSupportedException("PdfTextGlyphCollection.SortCommand is not available in this build."); }
        internal void GenerateContext(int p0, global::Mivoza.Pdf.Content.PdfTextGlyph p1) { throw new global::System.NotSupportedException("PdfTextGlyphCollection.GenerateContext is not available in this build."); }
        internal void BuildDrive(int p0) { throw new global::System.NotSupportedException("PdfTextGlyphCollection.BuildDrive is not available in this build."); }
    }
}
