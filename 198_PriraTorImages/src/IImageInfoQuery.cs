/*
 * Produces the ImageInfo for an image.
 */
namespace PriraTor.Images;

public interface IImageInfoQuery
{
  ImageInfo Query();
}
