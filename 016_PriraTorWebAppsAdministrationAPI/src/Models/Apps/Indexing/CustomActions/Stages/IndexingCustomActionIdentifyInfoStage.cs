/*
 * Settings for the "identify-info" stage: a single nullable configuration model that stays null
 * when absent.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors.IdentifyInfo;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionIdentifyInfoStage : IndexingCustomActionStage
{
    public IdentifyInfoConfigurationModel? Configuration { get; set; }
}
