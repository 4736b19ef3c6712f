using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    public class SplitPreProcessorStage : StageProcessor
    {
        /// <summary>
        /// Has no initializer, so it is null until configured.
        /// </summary>
        public SplitPreProcessorConfiguration SplitConfig { get; set; }
    }
}
