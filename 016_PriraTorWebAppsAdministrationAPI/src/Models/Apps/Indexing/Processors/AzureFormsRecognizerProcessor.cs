/*
 * Internal stage settings for a form-recognition call through an external connection and model.
 * The call is limited to a page range option or an explicit page list, with key-value and
 * text-layer options alongside.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

internal class AzureFormsRecognizerProcessor : StageProcessor
{
    public const string ProcessorId = "azureFormsRecognizer";
    public override string Id => ProcessorId;

    public Guid ExternalConnectionId { get; set; }
    public string ModelId { get; set; }
    public PageRangeOptions SelectedPageRange { get; set; }
    public string[] SelectedPages { get; set; }

    public bool KeyValuePairsFeatureEnabled { get; set; }

    public string TextLayerMode { get; set; }
    public bool TextLayerDebugEnabled { get; set; }
}
