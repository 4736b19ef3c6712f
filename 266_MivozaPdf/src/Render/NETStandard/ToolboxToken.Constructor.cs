// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class ToolboxToken
    {
        internal ToolboxToken(global::Mivoza.Pdf.Content.PdfVisualImage p0, object p1, global::Mivoza.Pdf.Render.NETStandard.ControlService p2, byte[] p3, byte p4) : base(p0, p1 as AddinOptions, p4) { }
    }
}
