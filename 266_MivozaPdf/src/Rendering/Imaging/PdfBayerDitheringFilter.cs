/*
 * Ordered dither with a 4x4 threshold matrix that holds each multiple of 16 from 0 to 240 exactly
 * once.
 */
namespace Mivoza.Pdf.Rendering.Imaging
{
    public class PdfBayerDitheringFilter : PdfOrderedDitheringFilter
    {
        public PdfBayerDitheringFilter() : base(new byte[,]
        {
            { 000, 192, 048, 240 },
            { 128, 064, 176, 112 },
            { 32, 224, 016, 208 },
            { 160, 096, 144, 80 },
        })
        {
        }

    }
}
