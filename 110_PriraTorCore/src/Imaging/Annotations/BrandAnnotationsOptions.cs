/*
 * Branding options where colour defaults to allowed and the opaque-background choice must be set
 * at construction.
 */
namespace PriraTor.Core.Imaging.Annotations;

public class BrandAnnotationsOptions
{
    public bool AllowColour { get; set; } = true;

    public required bool ForceOpaqueBackground { get; init; }

    public bool ShowAllLayers { get; set; }

    public bool CaptureRedactedText { get; set; }
}
