/*
 * Processor wrapping one IdentifyInfoConfiguration, which stays null until set.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.IdentifyInfo;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

public class IdentifyInfoProcessingStage : StageProcessor
{
    public IdentifyInfoConfiguration Configuration { get; set; }
}
