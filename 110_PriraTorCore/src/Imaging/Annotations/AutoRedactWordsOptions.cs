/*
 * Settings for automatic word redaction: branding and colour flags, the opaque-background
 * requirement, the PDF text extraction mode, OCR recognition options and the list of word searches
 * to run.
 */
using PriraTor.Configuration.Models;
using PriraTor.Ocr;

namespace PriraTor.Core.Imaging.Annotations;

public class AutoRedactWordsOptions
{
    public bool AllowBrandingInColour { get; set; }

    public bool BrandAnnotations { get; set; }

    public required bool ForceOpaqueBackground { get; init; }

    public ExtractPdfTextModes ExtractPdfTextMode
    {
        get;
        set;
    }

    public required OcrRecognitionOptions RecognitionOptions { get; init; }

    public IReadOnlyList<RedactWordSearchConfiguration> RedactionSearches { get; set; }
}
