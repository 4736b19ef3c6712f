/*
 * Pre-processing settings holding an external connection id, a model id, a page range choice with
 * an explicit page list, and a key-value pairs flag.
 */
using System;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    public class AzureFormsRecognizerPreProcessingStage : StageProcessor
    {
        public Guid ExternalConnectionId { get; set; }

        public string ModelId { get; set; }

        public PageRangeOptions SelectedPageRange { get; set; }

        public string[] SelectedPages { get; set; }

        public bool KeyValuePairsFeatureEnabled { get; set; }
    }
}
