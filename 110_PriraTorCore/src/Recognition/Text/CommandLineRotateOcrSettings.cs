using PriraTor.Ocr;

namespace PriraTor.Core.Recognition.Text;

/// <summary>
/// Rotation-only settings for the helper process. Unlike the OCR settings, PageNumber is required
/// here.
/// </summary>
public class CommandLineRotateOcrSettings : ICommandLineOcrSettings
{
    /// <summary>
    /// Path to the image used for OCR
    /// </summary>
    public required string ImagePath { get; init; }

    /// <summary>
    /// Page within the image used for OCR
    /// </summary>
    public required int PageNumber { get; init; }

    /// <summary>
    /// Path to an OCR results file.
    /// </summary>
    public required string ResultsPath { get; init; }
}
