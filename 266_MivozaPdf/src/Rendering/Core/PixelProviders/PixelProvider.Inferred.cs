// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Rendering.Core.PixelProviders
{
    partial class PixelProvider
    {
        internal PixelProvider(global::Mivoza.Pdf.Content.PdfVisualImage p0) { }
        internal global::Mivoza.Pdf.Content.PdfVisualImage Image { get; set; }
        internal global::Mivoza.Pdf.Rendering.Core.PixelProviders.PixelProvider DisconnectDomain(global::Mivoza.Pdf.Content.PdfVisualImage p0, bool p1) { throw new global::System.NotSupportedException("PixelProvider.DisconnectDomain is not available in this build."); }
        internal virtual void DisconnectOutline(int p0, int p1, byte[] p2, int p3) { throw new global::System.NotSupportedException("PixelProvider.DisconnectOutline is not available in this build."); }
        internal virtual void SortGroup(int p0, int p1, int p2, byte[] p3, int p4) { throw new global::System.NotSupportedException("PixelProvider.SortGroup is not available in this build."); }
        internal bool DeployDatabase { get; set; }
        internal virtual void GenerateAction(int @x, int @y, byte[] @result, int @offset) { }
        internal virtual void DisconnectDeployment(int @x, int @y, int @width, byte[] @result, int @offset) { }
    }
}
