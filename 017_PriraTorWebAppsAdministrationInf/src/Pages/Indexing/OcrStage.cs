/*
 * Describes an OCR pre-processing stage as an IPreProcessorStage. Its id is fixed at construction,
 * and Worker always returns the WorkerName constant, so every instance targets the same worker.
 * All other members are settable values with defaults, such as 300 for PageResolution, 75 for
 * ImageQuality and a single concurrent thread.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing;

public class OcrStage : IPreProcessorStage
{
    public const string WorkerName = "PriraTor.WebApps.OCR";

    public OcrStage(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; }
    public string Worker => WorkerName;
    public bool ProcessAttachments { get; set; }
    public bool ProcessGenerated { get; set; }
    /// <summary>
    /// ProcessSubject, SkipPagesWithText and AddTextLayer default to true; every other flag
    /// defaults to false.
    /// </summary>
    public bool ProcessSubject { get; set; } = true;
    public int PageResolution { get; set; } = 300;
    public bool SkipPagesWithText { get; set; } = true;
    public bool AddTextLayer { get; set; } = true;
    public decimal BlankAreaWhitePercent { get; set; } = 99.9m;
    public decimal VerticalAreaPercent { get; set; } = 97;
    public decimal HorizontalAreaPercent { get; set; } = 97;
    public bool AutoRotatePages { get; set; }
    public bool DeleteBlankPages { get; set; }
    public bool Deskew { get; set; }
    public bool Optimization { get; set; }
    public bool ImageCompression { get; set; }
    public int ImageQuality { get; set; } = 75;
    public int MaxConcurrentThreads { get; set; } = 1;
    public bool Enabled { get; set; }
    public string ShortName { get; set; }
    public string Name { get; set; }
    public bool TextLayerDebugEnabled { get; set; }
    public bool SkipOnFailure { get; set; }
}
