using System.Drawing;
using PriraTor.WebApps.Imaging;
using ImageMagick;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Pdf.Imaging;

internal class ImageUtil
{
    private readonly ILogger _logger;

    static ImageUtil()
    {
        Licensing.SetAsposeImagingLicense();
    }

    public ImageUtil(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    ///     Enlarge or shrink an image
    /// </summary>
    /// <param name="image">The image</param>
    /// <param name="newScale">The scale factor</param>
    public void Scale(MagickImage image, SizeF newScale)
    {
        // Sizes are rounded half away from zero. For example, 2481 × 0.2 = 496.2 rounds to 496.
        var newSize = new Size
                      {
                          Width  = Convert.ToInt32(Math.Round(image.Width  * newScale.Width,  MidpointRounding.AwayFromZero)),
                          Height = Convert.ToInt32(Math.Round(image.Height * newScale.Height, MidpointRounding.AwayFromZero))
                      };

        // A scale that rounds to zero pixels leaves the image unchanged and only logs a warning.
        if (newSize.Width > 0 && newSize.Height > 0)
        {
            _logger.LogDebug($"Scaling image: NewWidth={newSize.Width} NewHeight={newSize.Height}");
            // The Point filter uses nearest-neighbour sampling, so no grey is added between black
            // and white pixels.
            image.Resize((uint)newSize.Width, (uint)newSize.Height, FilterType.Point);
        }
        else
        {
            _logger.LogWarning(
                $"Unable to scale image, new dimensions are invalid: NewWidth={newSize.Width} NewHeight={newSize.Height}");
        }
    }

    /// <summary>
    ///     Scan each pixel of the image and set to black and white depending on threshold.
    /// </summary>
    /// <param name="image">The image</param>
    public void Binarise(MagickImage image)
    {
        if (image.ColorType == ColorType.Bilevel)
            return;

        if (image.ColorType != ColorType.Grayscale)
        {
            _logger.LogDebug("Converting image to grayscale");
            image.Grayscale();
            image.ColorType = ColorType.Grayscale;
        }

        _logger.LogDebug("Binarising image");
        // The image is reduced to two grey levels with Floyd–Steinberg dithering, so mid-grey
        // areas become a pattern of black and white dots.
        image.Quantize(new QuantizeSettings
                       {
                           Colors      = 2,
                           ColorSpace  = ColorSpace.Gray,
                           DitherMethod = DitherMethod.FloydSteinberg
                       });

        // The image is marked as bilevel at one-bit depth, so a later call returns early and
        // WhitePixelCount sees a single channel.
        image.ColorType = ColorType.Bilevel;
        image.Depth     = 1;
        image.ClassType = ClassType.Direct;
    }

    public void Despeckle(MagickImage image)
    {
        _logger.LogDebug("Applying median filter");
        // A radius-1 median filter removes isolated specks, which can tip an almost-blank page
        // over the white threshold.
        image.MedianFilter(1);
    }

    /// <summary>
    ///     Count the pixels that are white.
    /// </summary>
    /// <param name="image">The image</param>
    public long WhitePixelCount(MagickImage image)
    {
        // Only single-channel images can be counted, because each value read from the pixel area
        // is compared with 255 as one pixel.
        if (image.ChannelCount > 1)
        {
            throw new Exception(
                $"Image channel count of {image.ChannelCount} is not supported. Must be exactly 1 channel");
        }

        _logger.LogDebug("Counting white pixels");

        var count = 0L;
        var pixels = image.GetPixels();

        for (var row = 0; row < image.Height; row++)
        {
            var readOnlySpan = pixels.GetReadOnlyArea(0, row, image.Width, 1);

            // Only pure white, value 255, is counted.
            count += PixelCounter.CountMatches(readOnlySpan, (byte)255);
        }

        return count;
    }

    /// <summary>
    ///     Does a copy of the supplied image pass all the settings and enough white pixels to count as a blank page
    /// </summary>
    /// <param name="image">The image</param>
    /// <param name="blankPageWhitePercent">How many % of the image must be white to count as a blank page</param>
    /// <param name="shrinkImage">Shrink the image to only get a sample of it</param>
    /// <param name="improveBlankColouredPageDeletion">Provide extra clarity to help delete the odd blank page that gets missed</param>
    /// <returns>True if it is deemed this image is a blank page</returns>
    public bool ImageCopyIsBlank(MagickImage image, SizeF searchAreaPercent, decimal blankPageWhitePercent,
        bool shrinkImage, bool improveBlankColouredPageDeletion)
    {
        try
        {
            if (shrinkImage)
                Scale(image, new SizeF(0.2f, 0.2f)); // Make image a fifth of the size

            if (image.ColorType != ColorType.Bilevel)
                Binarise(image);

            if (improveBlankColouredPageDeletion)
                Despeckle(image);

            // The result stays at -1 when the image has no pixels, so a blank threshold of zero or
            // more is not met.
            var whitePercentage = -1 * decimal.One; // We will consider it undetermined unless we set it

            var whitePixelCount = WhitePixelCount(image);

            var imageSize = Convert.ToInt64(image.Width) * Convert.ToInt64(image.Height);

            if (imageSize > 0)
            {
                // For example, 49,900 white pixels out of 50,000 gives 99.8%.
                whitePercentage = (decimal)whitePixelCount / imageSize * 100;

                _logger.LogDebug("White percentage: {whitePercentage}", whitePercentage);
            }

            return whitePercentage >= blankPageWhitePercent;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return false;
        }
    }

    /// <summary>
    ///     Convert a searchAreaPercent into the cropRectangle
    /// </summary>
    /// <param name="imageSize">The existing image</param>
    /// <param name="searchAreaPercent">The search area percent</param>
    /// <returns>A cropRectangle prepared from the percentage</returns>
    public static Rectangle SearchAreaPercentToCropRectangle(Size imageSize, SizeF searchAreaPercent)
    {
        return new Rectangle
               {
                   X = (int)(imageSize.Width * ((100f - searchAreaPercent.Width) / 200f)),
                   Y = (int)(imageSize.Height * ((100f - searchAreaPercent.Height) / 200f)),
                   Width  = (int)(imageSize.Width * (searchAreaPercent.Width / 100f)),
                   Height = (int)(imageSize.Height * (searchAreaPercent.Height / 100f))
               };
    }

    public bool ImageIsBlank(MagickImage image, SizeF searchAreaPercent, decimal blankPageWhitePercent,
        bool improveBlankColouredPageDeletion)
    {
        try
        {
            // The crop is applied only when an axis is below 100%. If the crop fails, the whole
            // image is checked.
            if (searchAreaPercent.Width < 100 || searchAreaPercent.Height < 100)
            {
                try
                {
                    var cropRectangle = SearchAreaPercentToCropRectangle(new Size((int)image.Width, (int)image.Height),
                                                                         searchAreaPercent);
                    image.Crop(convertToAsposeRectangle(cropRectangle));
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, ex.Message);
                }
            }

            // The image is always shrunk to a fifth of its size before counting, to reduce the
            // work.
            return ImageCopyIsBlank(image, searchAreaPercent, blankPageWhitePercent, true,
                                    improveBlankColouredPageDeletion);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return false;
        }
    }

    private static MagickGeometry convertToAsposeRectangle(Rectangle rectangle)
    {
        return new MagickGeometry(rectangle.X, rectangle.Y, (uint)rectangle.Width, (uint)rectangle.Height);
    }
}
