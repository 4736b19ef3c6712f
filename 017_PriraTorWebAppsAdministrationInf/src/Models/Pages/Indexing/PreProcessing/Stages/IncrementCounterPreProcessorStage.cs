/*
 * Processor settings naming a counter by IdCounterName and an output metadata id.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

public class IncrementCounterPreProcessorStage : StageProcessor
{
    public string OutputMetadataId { get; set; }
    public string IdCounterName { get; set; }
}
