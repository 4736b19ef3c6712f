using Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Enhancements.Drarivan
{
    public class DespeckleRoughEnhancement : IProcessorEnhancement
    {
        public string Name => "Despeckle 3x3";

        public bool RequiresUndo => false;

        public IEnhancementResult Enhance(ImagXpress imagxpress, Processor processor)
        {
            // Captured first so the bit depth can be brought back down if the median filter raises
            // it.
            var bit_depth = processor.Image.BitsPerPixel;

            //could cause problems with resolution info being erased otherwise

            var resDim = processor.Image.Resolution.Dimensions;
            var resUnits = processor.Image.Resolution.Units;

            // Resolution is saved before and restored after the median filter so the image keeps
            // its resolution info.
            processor.Median();

            processor.Image.Resolution.Units = resUnits;
            processor.Image.Resolution.Dimensions = resDim;

            // if image bit depth has changed we need to reduce it back down to bit_depth,
            if (processor.Image.BitsPerPixel > bit_depth)
                processor.ColorDepth(bit_depth, PaletteType.Optimized, DitherType.None);

            return new EnhancementResult(EnhancementOutcome.Changed, Name);
        }
    }
}
