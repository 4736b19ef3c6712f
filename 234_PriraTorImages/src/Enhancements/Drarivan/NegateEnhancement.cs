/*
 * Inverts the image with the processor's Negate and always reports Changed; the ImagXpress
 * parameter is not used.
 */
using Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Enhancements.Drarivan
{
    public class NegateEnhancement : IProcessorEnhancement
    {
        public string Name => "Negate";

        public bool RequiresUndo => false;

        // ReSharper disable once UnusedParameter.Local
        public IEnhancementResult Enhance(ImagXpress imagxpress, Processor processor)
        {
            processor.Negate();
            return new EnhancementResult(EnhancementOutcome.Changed, Name);
        }
    }
}
