/*
 * Supplies Sierra weights spanning two pixels to the right and two rows below, summing to 32.
 */
namespace Mivoza.Pdf.Rendering.Imaging
{
    public class PdfSierraDitheringFilter : PdfErrorDiffusionDitheringFilter
    {
        public PdfSierraDitheringFilter() : base(new int[][] { new int[] { 5, 3 }, new int[] { 2, 4, 5, 4, 2 }, new int[] { 2, 3, 2 } })
        {
        }
    }
}
