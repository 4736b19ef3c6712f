// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class SymbolDesigner
    {
        internal void BuildDrive(global::Mivoza.Pdf.Render.NetStandard.QueueScope p0, global::Mivoza.Pdf.Render.NetStandard.Scanline p1, global::Mivoza.Pdf.Render.NetStandard.PaneSite p2, bool p3) { throw new global::System.NotSupportedException("SymbolDesigner.BuildDrive is not available in this build."); }
        internal void ListStore(global::Mivoza.Pdf.Render.NetStandard.QueueScope p0, global::Mivoza.Pdf.Render.NetStandard.Scanline p1, global::Mivoza.Pdf.Render.NetStandard.PaneSite p2, global::Mivoza.Pdf.Render.NETStandard.BitmapManager p3) { throw new global::System.NotSupportedException("SymbolDesigner.ListStore is not available in this build."); }
    }
}
