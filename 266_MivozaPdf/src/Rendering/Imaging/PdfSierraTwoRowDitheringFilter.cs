/*
 * Supplies two-row Sierra weights: 4 and 3 to the right, then five weights on the row below,
 * summing to 16.
 */
namespace Mivoza.Pdf.Rendering.Imaging
{
    public class PdfSierraTwoRowDitheringFilter : PdfErrorDiffusionDitheringFilter
    {
        public PdfSierraTwoRowDitheringFilter() : base(new int[][] { new int[] { 4, 3 }, new int[] { 1, 2, 3, 2, 1 } })
        {
        }
    }
}
