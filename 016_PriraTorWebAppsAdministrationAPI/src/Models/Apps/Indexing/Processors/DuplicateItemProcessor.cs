/*
 * Stage settings naming, through Target, the queue that receives a duplicated item.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class DuplicateItemProcessor : StageProcessor
{
    public const string ProcessorId = "duplicateItem";

    public override string Id => ProcessorId;

    public QueueLookupModel Target { get; set; }
}
