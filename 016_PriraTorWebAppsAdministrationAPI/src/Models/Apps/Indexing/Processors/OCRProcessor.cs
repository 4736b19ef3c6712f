/*
 * OCR stage settings whose defaults are set in code, so any property the JSON omits keeps its
 * initializer value.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class OCRProcessor : StageProcessor
{
    public const string ProcessorId = "ocr";
    public override string Id => ProcessorId;

    public bool RemoveBlank { get; set; }
    public bool Rotate { get; set; }
    public bool SkipText { get; set; }
    public bool Deskew { get; set; }
    /// <summary>
    /// Resolution and ImageQuality are plain ints with defaults of 300 and 75, and nothing here
    /// checks their range.
    /// </summary>
    public int Resolution { get; set; } = 300;
    public bool AddTextLayer { get; set; } = true;
    public bool Optimization { get; set; } = false;
    public bool ImageCompression { get; set; } = false;
    /// <summary>
    /// The decimal literal keeps 99.9 exact, rather than holding a binary floating-point
    /// approximation.
    /// </summary>
    public decimal BlankAreaWhitePercent { get; set; } = 99.9m;
    public decimal VerticalAreaPercent { get; set; } = 97;
    public decimal HorizontalAreaPercent { get; set; } = 97;
    public bool ProcessSubject { get; set; } = true;
    public bool ProcessAttachments { get; set; } = true;
    public bool ProcessGenerated { get; set; } = true;
    public int ImageQuality { get; set; } = 75;
    public int MaxConcurrentThreads { get; set; } = 1;
    public bool TextLayerDebugEnabled { get; set; } = false;
}
