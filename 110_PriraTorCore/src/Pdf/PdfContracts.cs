// Written for the build (not shipped): the PDF import settings and results Core's PDF code passes around
// (colour conversion on import, the per-page DPI range limit, page details, inspection outcome, split
// options) and the translation of OCR word positions into PDF space.
using PriraTor.Drawing;
using PriraTor.Pdf;
using PriraTor.Recognition.Text;

namespace PriraTor.Core.Pdf;

/// <summary>
/// How a PDF page's colour is chosen on import: detected, or forced to one type.
/// </summary>
public enum PdfImportColourTypes
{
    AutoDetect,
    Bitonal,
    Grayscale,
    Colour,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    Auto = AutoDetect,
}

public interface IPdfPageImportDpiRangeLimiter
{
    (Dpi MinimumResolution, Dpi MaximumResolution) Execute(PageInfo page_info);
}

public struct PdfPageDetails
{
    public Dpi Resolution;
    public PdfColourTypes Colour;
    public int Width;
    public int Height;
}

public enum InspectPdfResult
{
    Success,
    PasswordProtected,
    Error
}

public class SplitPdfOptions
{
    public int FileSizeLimit { get; set; }
    public string SourceFilePattern { get; set; } = string.Empty;
    public string TargetFolder { get; set; } = string.Empty;
    public bool DeleteSourcePdf { get; set; }
    public bool UpdateTxt { get; set; }
    public bool DeleteTxt { get; set; }
    public bool UpdateCsv { get; set; }
    public bool DeleteCsv { get; set; }
    public PriraTor.Pdf.PdfFormats PdfType { get; set; }
}

public interface IPdfWordPositionTranslator
{
    PdfPoint TranslatePosition(RecognitionWord word);

    double TranslateBaseline(RecognitionWord word);

    double TranslateWidth(RecognitionWord word);
}
