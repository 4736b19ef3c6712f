/*
 * Branding result that adds annotation bytes, empty rather than null by default.
 */
namespace PriraTor.Core.Imaging.Annotations;

public class BrandAnnotationsFromByteArrayResult : BrandAnnotationsResult
{
    public byte[] AnnotationData { get; set; } = Array.Empty<byte>();
}
