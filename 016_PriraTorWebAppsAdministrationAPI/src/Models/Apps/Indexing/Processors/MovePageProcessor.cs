/*
 * Stage settings listing page-move configurations in a public field, which Newtonsoft serializes
 * like a property; the list starts empty.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages.MovePages;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class MovePageProcessor : StageProcessor
{
    public const string ProcessorId = "movePage";
    public override string Id => ProcessorId;

    public List<MovePageConfigurationModel> Configurations = [];
}
