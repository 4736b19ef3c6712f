/*
 * Pre-processing settings with a page range choice, explicit pages kept as strings, a barcode type
 * and a target metadata id. The page fields match AzureFormsRecognizerPreProcessingStage.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    public class BarcodeRecognizerPreProcessingStage : StageProcessor
    {
        public PageRangeOptions SelectedPageRange { get; set; }

        public string[] SelectedPages { get; set; }

        /// <summary>
        /// The code type to search for.
        /// </summary>
        public string BarcodeType { get; set; }

        public string TargetMetadataId { get; set; }
    }
}
