namespace PriraTor.Core.Documents.Renderers;

public enum RenderEngines
{
    /// <summary>
    /// None is zero, the default when no engine is chosen.
    /// </summary>
    None,
    ImagXpressImage,
    TrackerPdf,
    ImageGearText,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    AsposeDocument = 4,
    ImageDocument = ImagXpressImage,
    Images = 5,
    Mivoza = 6,
    PdfDocument = TrackerPdf,
    Unknown = None,
}
