// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class TextFileProvider
    {
        internal TextFileProvider(global::Mivoza.Pdf.Content.PdfVisualImage p0, global::Mivoza.Pdf.Render.NETStandard.AddinOptions p1, global::Mivoza.Pdf.Render.NETStandard.ControlService p2, byte[] p3, byte p4) : base(p0, p1, p4) { }
        internal virtual int SearchIcon(int @x, int @y) { throw new global::System.NotSupportedException("TextFileProvider.SearchIcon is not available in this build."); }
    }
}
