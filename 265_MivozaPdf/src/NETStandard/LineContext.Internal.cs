// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class LineContext
    {
        internal static global::Mivoza.Pdf.Graphics.PdfVisualRectangle BatchBuildIcon(global::Mivoza.Pdf.Graphics.PdfPoint[] p0) { throw new global::System.NotSupportedException("LineContext.BatchBuildIcon is not available in this build."); }
        /// <summary>Scales an 8-bit sample by a delta given in 1/255 steps (the image decoder maps samples into their Decode range with it).</summary>
        internal static int AllocatePath(int p0, int p1) => (int)global::System.Math.Round(p0 * p1 / 255.0);
    }
}
