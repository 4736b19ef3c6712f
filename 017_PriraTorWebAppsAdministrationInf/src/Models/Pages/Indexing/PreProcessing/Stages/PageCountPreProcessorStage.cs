/*
 * Processor settings naming only the output metadata id.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

public class PageCountPreProcessorStage : StageProcessor
{
    public string OutputMetadataId { get; set; }
}
