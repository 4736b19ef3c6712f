/*
 * Processor wrapping one SplitPreProcessorConfiguration, null until set.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

public class SplitPreProcessorStage : StageProcessor
{
    public SplitPreProcessorConfiguration SplitConfig { get; set; }
}
