/*
 * Copies the bit depth, format, compression, resolution and size of ImageXData into an ImageXInfo.
 */
using Drarivan.ImagXpressSdk;
using System.Drawing;

namespace PriraTor.Images.Drarivan;

public class ImageInfoFromImageXData : IImageInfoQuery
{
    private readonly ImageXData _imageData;

    public ImageInfoFromImageXData(ImageXData image_data)
    {
        _imageData = image_data;
    }

    public ImageInfo Query()
    {
        // Sets the units on the supplied data before reading, so ResolutionX and ResolutionY are
        // per inch.
        _imageData.Resolution.Units = GraphicsUnit.Inch;
        return new ImageXInfo
        {
            ImageBPP = _imageData.BitsPerPixel,
            ImageFormat = _imageData.Format,
            Compression = _imageData.Compression,
            ResolutionX = _imageData.Resolution.Dimensions.Width,
            ResolutionY = _imageData.Resolution.Dimensions.Height,
            ImageHeight = _imageData.Height,
            ImageWidth = _imageData.Width,
        };
    }
}
