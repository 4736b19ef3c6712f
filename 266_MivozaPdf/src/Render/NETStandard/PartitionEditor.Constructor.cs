// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class PartitionEditor
    {
        internal PartitionEditor(global::Mivoza.Pdf.Content.PdfVisualImage p0, object p1, byte[] p2, byte p3) { }
    }
}
