// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class LineContext
    {
        internal static global::Mivoza.Pdf.Graphics.PdfVisualRectangle BatchBuildIcon(global::Mivoza.Pdf.Graphics.PdfPoint[] p0) { throw new global::System.NotSupportedException("LineContext.BatchBuildIcon is not available in this build."); }
        internal static int AllocatePath(int p0, int p1) { throw new global::System.NotSupportedException("LineContext.AllocatePath is not available in this build."); }
    }
}
