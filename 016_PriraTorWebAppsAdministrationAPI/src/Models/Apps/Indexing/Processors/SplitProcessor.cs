/*
 * Internal split stage whose settings sit in a separate public SplitProcessorConfigModel. That
 * model covers the split mode, a fixed page count, barcode separators, blank-page thresholds and
 * collection metadata targets.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

internal class SplitProcessor : StageProcessor
{
    public const string ProcessorId = "splitProcessor";
    public override string Id => ProcessorId;

    public SplitProcessorConfigModel SplitConfig { get; set; }
}

public class SplitProcessorConfigModel
{
    public SplitModeModel SplitMode { get; set; }
    public int PagesPerDocument { get; set; }
    public string BarcodeType { get; set; }
    public string BarcodeQuality { get; set; }
    public string BarcodeStartsWith { get; set; }
    /// <summary>
    /// These are doubles, unlike the decimal percentages in the OCR settings.
    /// </summary>
    public double WhitePercentage { get; set; }
    public double SearchPercentage { get; set; }
    public string CollectionMetadataId { get; set; }
    public string CollectionPageMetadataId { get; set; }
}
