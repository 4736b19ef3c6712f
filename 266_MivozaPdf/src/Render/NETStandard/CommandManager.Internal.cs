// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class CommandManager
    {
        internal bool QuoteOutline(global::Mivoza.Pdf.Rendering.Core.GraphicShading p0) { throw new global::System.NotSupportedException("CommandManager.QuoteOutline is not available in this build."); }
        internal bool CloneDevice { get; set; }
        internal int ChangeBookmark(global::Mivoza.Pdf.Render.NetStandard.PluginProvider p0, global::Mivoza.Pdf.Graphics.PdfMatrix p1) { throw new global::System.NotSupportedException("CommandManager.ChangeBookmark is not available in this build."); }
        internal bool ReduceEmulator(global::Mivoza.Pdf.Render.NetStandard.PluginProvider[] p0, int p1, int p2, global::Mivoza.Pdf.Graphics.PdfMatrix p3) { throw new global::System.NotSupportedException("CommandManager.ReduceEmulator is not available in this build."); }
    }
}
