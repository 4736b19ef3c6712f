/*
 * Supplies Sierra Lite weights: 2 to the right, then 1 at x-1 and 1 at x below, summing to 4.
 */
namespace Mivoza.Pdf.Rendering.Imaging
{
    public class PdfSierraLiteDitheringFilter : PdfErrorDiffusionDitheringFilter
    {
        public PdfSierraLiteDitheringFilter() : base(new int[][] { new int[] { 2 }, new int[] { 1, 1 } })
        {
        }
    }
}
