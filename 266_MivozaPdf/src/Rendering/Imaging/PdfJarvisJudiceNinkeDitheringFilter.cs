/*
 * Supplies Jarvis–Judice–Ninke weights spanning two pixels to the right and two rows below,
 * summing to 48.
 */
namespace Mivoza.Pdf.Rendering.Imaging
{
    public class PdfJarvisJudiceNinkeDitheringFilter : PdfErrorDiffusionDitheringFilter
    {
        public PdfJarvisJudiceNinkeDitheringFilter() : base(new int[][] { new int[] { 7, 5 }, new int[] { 3, 5, 7, 5, 3 }, new int[] { 1, 3, 5, 3, 1 } })
        {
        }
    }
}
