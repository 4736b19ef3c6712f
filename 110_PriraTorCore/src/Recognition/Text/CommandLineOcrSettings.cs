using PriraTor.Ocr;
using PriraTor.Recognition.Text;

namespace PriraTor.Core.Recognition.Text;

/// <summary>
/// These settings are serialised to JSON for the helper process. PageNumber defaults to 0 when it
/// is absent from the JSON.
/// </summary>
public class CommandLineOcrSettings : ICommandLineOcrSettings
{
    /// <summary>
    /// Path to the image used for OCR
    /// </summary>
    public required string ImagePath { get; init; }

    /// <summary>
    /// Page within the image used for OCR
    /// </summary>
    public int PageNumber { get; init; }

    /// <summary>
    /// Passed unchanged to the engine's text recognition in the helper process.
    /// </summary>
    public required OcrRecognitionOptions RecognitionOptions { get; init; }

    /// <summary>
    /// Path to an OCR results file.
    /// </summary>
    public required string ResultsPath { get; init; }
}
