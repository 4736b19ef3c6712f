/*
 * Removes specks from the page. DocumentDespeckle(1, 1) runs only on 1-bit images that are under
 * half pure black, and plain Despeckle runs otherwise. If the filter raises the bit depth, the
 * image is reduced back with an optimized palette and no dithering, and the result is always
 * Changed.
 */
using System;
using System.Drawing;
using Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Enhancements.Drarivan
{
    public class DespeckleFineEnhancement : IProcessorEnhancement
    {
        public string Name => "Despeckle 1x1";

        public bool RequiresUndo => false;

        public IEnhancementResult Enhance(ImagXpress imagxpress, Processor processor)
        {
            var bitDepth = processor.Image.BitsPerPixel;

            if (bitDepth == 1 && GetBlackPixelPercentage(processor) < 50) // run fine (1x1) despeckle
                processor.DocumentDespeckle(1, 1);
            else // run rough (3x3) despeckle
                processor.Despeckle();

            // if image bit depth has changed we need to reduce it back down to bit_depth,
            if (processor.Image.BitsPerPixel > bitDepth)
                processor.ColorDepth(bitDepth, PaletteType.Optimized, DitherType.None);

            return new EnhancementResult(EnhancementOutcome.Changed, Name);
        }

        private static double GetBlackPixelPercentage(Processor processor)
        {
            var black = processor.ColorCount(Color.FromArgb(0, 0, 0));

            // Width and height are widened to long before multiplying so large pages cannot
            // overflow int; for example, 2000 x 3000 = 6,000,000 pixels, and 1,200,000 black ones
            // give 20%.
            var pixels = Convert.ToInt64(processor.Image.Width) * Convert.ToInt64(processor.Image.Height);

            var black_percentage = Convert.ToDouble(black) / Convert.ToDouble(pixels) * 100;

            return black_percentage;
        }
    }
}
