// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Content
{
    partial class PdfTextGlyph
    {
        internal int DisconnectOutline { get; set; }
        internal int SortGroup { get; set; }
        internal int GenerateAction { get; set; }
        internal int DisconnectDeployment { get; set; }
    }
}
