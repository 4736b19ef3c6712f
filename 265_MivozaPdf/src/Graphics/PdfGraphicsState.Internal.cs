// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics
{
    partial class PdfGraphicsState
    {
        internal string FreeFunction() => GetFontBaseName();
        internal string UnregisterXmlFile { get; set; }
        internal global::Mivoza.Pdf.Content.PdfPathVisualObject PublishView { get; set; }
    }
}
