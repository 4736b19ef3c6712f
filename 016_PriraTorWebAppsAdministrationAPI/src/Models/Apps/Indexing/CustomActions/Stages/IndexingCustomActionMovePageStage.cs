/*
 * Settings for the "move-page" stage; Configurations is a public field initialized to an empty
 * list.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages.MovePages;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionMovePageStage : IndexingCustomActionStage
{
    public List<MovePageConfigurationModel> Configurations = new();
}
