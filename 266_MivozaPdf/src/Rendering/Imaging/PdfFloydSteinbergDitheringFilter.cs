/*
 * Supplies Floyd–Steinberg weights: 7 to the right, then 3, 5 and 1 below, summing to 16.
 */
namespace Mivoza.Pdf.Rendering.Imaging
{
    public class PdfFloydSteinbergDitheringFilter : PdfErrorDiffusionDitheringFilter
    {
        public PdfFloydSteinbergDitheringFilter() : base(new int[][] { new int[] { 7 }, new int[] { 3, 5, 1 } })
        {
        }
    }
}
