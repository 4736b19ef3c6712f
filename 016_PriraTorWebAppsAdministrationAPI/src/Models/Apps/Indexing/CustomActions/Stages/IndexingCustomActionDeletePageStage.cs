/*
 * Settings for the "delete-page" stage; Configurations is a public field starting as an empty
 * list, which Newtonsoft.Json serializes like a property.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages.DeletePages;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionDeletePageStage : IndexingCustomActionStage
{
    public List<DeletePageConfigurationModel> Configurations = new();
}
