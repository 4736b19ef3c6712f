/*
 * Error-diffusion dither with Burkes weights: a row of two and a row of five, summing to 32.
 */
namespace Mivoza.Pdf.Rendering.Imaging
{
    public class PdfBurkesDitheringFilter : PdfErrorDiffusionDitheringFilter
    {
        public PdfBurkesDitheringFilter() : base(new[]
        {
            new[] {8, 4},
            new[] {2, 4, 8, 4, 2}
        })
        {
        }
    }
}
