// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class DeviceHelper
    {
        internal DeviceHelper(dynamic p0) { }
        internal void ShowAddin(global::Mivoza.Pdf.Rendering.Core.GraphicPathItem p0, global::Mivoza.Pdf.Graphics.PdfMatrix p1, bool p2) { throw new global::System.NotSupportedException("DeviceHelper.ShowAddin is not available in this build."); }
    }
}
