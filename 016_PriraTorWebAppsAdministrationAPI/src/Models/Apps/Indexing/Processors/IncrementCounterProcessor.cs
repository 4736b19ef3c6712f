/*
 * Stage settings naming a counter and the metadata field that receives its value.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class IncrementCounterProcessor : StageProcessor
{
    public const string ProcessorId = "incrementCounter";
    public override string Id => ProcessorId;
        
    public string OutputMetadataId { get; set; }
    public string IdCounterName { get; set; }
}
