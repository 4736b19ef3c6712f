/*
 * Processor settings with one nullable ExtractionType, null until a type is chosen.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

public class EmailContentExtractorPreProcessingStage : StageProcessor
{
    public ExtractDataType? ExtractionType { get; set; }
}
