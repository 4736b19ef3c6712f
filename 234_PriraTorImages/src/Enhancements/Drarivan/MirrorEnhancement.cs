/*
 * Flips the processor's image with Mirror and always reports Changed; the ImagXpress parameter is
 * not used.
 */
using Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Enhancements.Drarivan
{
    public class MirrorEnhancement : IProcessorEnhancement
    {
        public string Name => "Mirror";

        public bool RequiresUndo => false;

        // ReSharper disable once UnusedParameter.Local
        public IEnhancementResult Enhance(ImagXpress imagxpress, Processor processor)
        {
            processor.Mirror();
            return new EnhancementResult(EnhancementOutcome.Changed, Name);
        }
    }
}
