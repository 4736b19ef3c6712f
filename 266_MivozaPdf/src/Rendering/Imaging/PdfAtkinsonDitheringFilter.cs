/*
 * Error-diffusion dither whose base class receives three rows of weights of 1, six in all, as in
 * Atkinson's scheme.
 */
namespace Mivoza.Pdf.Rendering.Imaging
{
    public class PdfAtkinsonDitheringFilter : PdfErrorDiffusionDitheringFilter
    {
        public PdfAtkinsonDitheringFilter() : base(new int[][]
        {
            new []{1, 1},
            new []{1, 1, 1},
            new []{1},
        })
        {

        }

    }
}
