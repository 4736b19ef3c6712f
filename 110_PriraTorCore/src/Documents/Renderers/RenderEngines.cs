namespace PriraTor.Core.Documents.Renderers;

public enum RenderEngines
{
    /// <summary>
    /// None is zero, the default when no engine is chosen.
    /// </summary>
    None,
    ImagXpressImage,
    TrackerPdf,
    ImageGearText
}
