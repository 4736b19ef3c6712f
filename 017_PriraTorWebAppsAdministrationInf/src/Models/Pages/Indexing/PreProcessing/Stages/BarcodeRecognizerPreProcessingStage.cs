/*
 * Processor settings for barcode recognition on a page range or listed pages, naming the barcode
 * type and a target metadata id.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

public class BarcodeRecognizerPreProcessingStage : StageProcessor
{
    public PageRangeOptions SelectedPageRange { get; set; }
    public string[] SelectedPages { get; set; }
    public string BarcodeType { get; set; }
    public string TargetMetadataId { get; set; }
}
