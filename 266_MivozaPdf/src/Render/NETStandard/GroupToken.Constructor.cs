// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class GroupToken
    {
        internal GroupToken(global::Mivoza.Pdf.Content.PdfVisualImage p0, object p1, byte p2, global::Mivoza.Pdf.Render.NETStandard.BitmapManager p3) { }
    }
}
