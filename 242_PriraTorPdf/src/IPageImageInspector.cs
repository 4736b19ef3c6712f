/*
 * Exposes an image count and returns information for each image by index.
 */
namespace PriraTor.Pdf;

public interface IPageImageInspector
{
    int Count { get; }

    ImageInfo QueryImage(int index);
}
