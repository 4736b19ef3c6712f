/*
 * Enhancement applied through a Processor; BitonalThresholdAnalyser runs these on each zone copy.
 */
using Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Enhancements.Drarivan;

public interface IProcessorEnhancement : IEnhancementBase
{
    IEnhancementResult Enhance(ImagXpress imagxpress, Processor processor);
}
