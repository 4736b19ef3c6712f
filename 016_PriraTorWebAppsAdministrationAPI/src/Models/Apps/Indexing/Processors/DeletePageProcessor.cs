/*
 * Stage settings listing page-deletion configurations in a public field, which Newtonsoft
 * serializes like a property; the list starts empty.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages.DeletePages;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class DeletePageProcessor : StageProcessor
{
    public const string ProcessorId = "deletePage";
    public override string Id => ProcessorId;

    public List<DeletePageConfigurationModel> Configurations = [];
}
