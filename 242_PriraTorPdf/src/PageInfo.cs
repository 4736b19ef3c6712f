/*
 * Immutable page geometry: crop box, media box, user-space resolution and rotation, all required
 * at initialisation.
 */
namespace PriraTor.Pdf
{
    public sealed class PageInfo
    {
        public required PdfRectangle CropBox { get; init; }
        public required PdfRectangle MediaBox { get; init; }
        public required double UserSpaceResolution { get; init; }
        public required double Rotation { get; init; }
    }
}
