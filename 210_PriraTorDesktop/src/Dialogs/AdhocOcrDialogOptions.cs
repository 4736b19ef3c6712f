/*
 * Holds OCR settings; only UseImageCleanup is required and is fixed at construction, while the
 * other three stay settable.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Dialogs;

internal class AdhocOcrDialogOptions
{
    public string? OcrLanguage { get; set; }
    public RecognitionPerformanceModes OcrPerformance { get; set; }
    public ExtractPdfTextModes ExtractPdfText { get; set; }
    public required bool UseImageCleanup { get; init; }
}
