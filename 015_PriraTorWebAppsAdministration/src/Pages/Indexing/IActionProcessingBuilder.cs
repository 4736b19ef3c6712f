/*
 * Builds an action's processing. AddStage accepts any class stage, and each method returns the
 * builder, so stages, Indexed, and Failed with its reason can be chained.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public interface IActionProcessingBuilder
    {
        IActionProcessingBuilder AddStage<TStage>(TStage stage)
            where TStage : class, IProcessorStage;

        IActionProcessingBuilder Indexed();

        IActionProcessingBuilder Failed(string reason);
    }
}
