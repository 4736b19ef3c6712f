/*
 * Processor settings for Azure form recognition: an external connection, a model id, page
 * selection, a key-value-pairs flag and text layer options. ExternalConnectionId is a non-nullable
 * Guid, so it is Guid.Empty when unset.
 */
using System;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

public class AzureFormsRecognizerPreProcessingStage : StageProcessor
{
    public Guid ExternalConnectionId { get; set; }
    public string ModelId { get; set; }
    public PageRangeOptions SelectedPageRange { get; set; }
    public string[] SelectedPages { get; set; }
    public bool KeyValuePairsFeatureEnabled { get; set; }
    public string TextLayerMode { get; set; }
    public bool TextLayerDebugEnabled { get; set; }
}
