/*
 * Internal stage settings that read one barcode type from a selected page range or an explicit
 * page list into a target metadata field.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

internal class BarcodeRecognizerProcessor : StageProcessor
{
    public const string ProcessorId = "barcodeRecognizer";
    public override string Id => ProcessorId;

    public PageRangeOptions SelectedPageRange { get; set; }
    public string[] SelectedPages { get; set; }
    public string BarcodeType { get; set; }
    public string TargetMetadataId { get; set; }
}
