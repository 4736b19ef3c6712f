/*
 * Stage settings naming the metadata field that receives the page count.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class PageCountProcessor : StageProcessor
{
    public const string ProcessorId = "pageCount";

    public override string Id => ProcessorId;

    public string OutputMetadataId { get; set; }
}
