/*
 * Clamps an image's DPI into a minimum and maximum per axis and, when the clamped value differs
 * from the current resolution, stretches the image so its pixel size scales with the DPI change
 * and stamps the new resolution. Both public entry points compute the limit with LimitResolution
 * and hand off to EnsureImageResolution. The first builds the ImageInfo from the processor's image
 * itself and wraps that processor; the second takes precomputed info and a lazy processor. The
 * lazy processor's Value is read only when a resize is actually needed.
 */
using Microsoft.Extensions.Logging;
using System.Drawing;
using Drarivan.ImagXpressSdk;
using PriraTor.Drawing;
using PriraTor.Images;
using PriraTor.Images.Enhancements;
using PriraTor.Primitives;
namespace PriraTor.Core.Images;

public class ResolutionChanger
{
    public static ChangeResolutionResult EnsureImageResolutionIsWithinRange(Processor processor,
                                                                            Dpi minimum_resolution,
                                                                            Dpi maximum_resolution,
                                                                            ILogger logger)
    {
        var image_info = new ImageInfoResolutionFixerDefault(new PriraTor.Images.Drarivan.ImageInfoFromImageX(processor.Image), logger).Query();

        var fixed_resolution = LimitResolution(image_info.Dpi, minimum_resolution, maximum_resolution);

        return EnsureImageResolution(new LazyDisposable<Processor>(processor), processor.Image, image_info, fixed_resolution);
    }

    public static ChangeResolutionResult EnsureImageResolutionIsWithinRange(LazyDisposable<Processor> lazy_processor,
                                                                            ImageX image,
                                                                            ImageInfo image_info,
                                                                            Dpi minimum_resolution,
                                                                            Dpi maximum_resolution)
    {
        var fixed_resolution = LimitResolution(image_info.Dpi, minimum_resolution, maximum_resolution);

        return EnsureImageResolution(lazy_processor, image, image_info, fixed_resolution);
    }

    /// <summary>
    /// Each axis is limited independently, and a bound of zero or less disables that bound. The
    /// minimum is tested first, so if min exceeds max the min wins. Example: 72x600 with min
    /// 150x150 and max 300x300 gives 150x300; a value already in range is copied unchanged.
    /// </summary>
    public static Dpi LimitResolution(Dpi resolution, Dpi min_resolution, Dpi max_resolution)
    {
        // Every branch below assigns both axes, so no default value leaks into the result.
        var result = new Dpi();

        if (min_resolution.Horizontal > 0 && resolution.Horizontal < min_resolution.Horizontal)
        {
            result.Horizontal = min_resolution.Horizontal;
        }
        else if (max_resolution.Horizontal > 0 && resolution.Horizontal > max_resolution.Horizontal)
        {
            result.Horizontal = max_resolution.Horizontal;
        }
        else
        {
            result.Horizontal = resolution.Horizontal;
        }

        if (min_resolution.Vertical > 0 && resolution.Vertical < min_resolution.Vertical)
        {
            result.Vertical = min_resolution.Vertical;
        }
        else if (max_resolution.Vertical > 0 && resolution.Vertical > max_resolution.Vertical)
        {
            result.Vertical = max_resolution.Vertical;
        }
        else
        {
            result.Vertical = resolution.Vertical;
        }

        return result;
    }

    internal static ChangeResolutionResult EnsureImageResolution(LazyDisposable<Processor> lazy_processor, ImageX image, ImageInfo image_info, Dpi new_resolution)
    {
        // If both axes already match, the image is left untouched, the lazy processor is never
        // read, and an empty result is returned.
        if (new_resolution.Horizontal != image_info.ResolutionX || new_resolution.Vertical != image_info.ResolutionY)
        {
            // Pixel size scales by the ratio of new to old DPI, rounding halves away from zero.
            // Example: 1700 pixels wide at 200 DPI going to 300 DPI becomes 1700 × 1.5 = 2550.
            var image_width = Convert.ToInt32(Math.Round(image_info.ImageWidth * (new_resolution.Horizontal / image_info.ResolutionX), MidpointRounding.AwayFromZero));
            var image_height = Convert.ToInt32(Math.Round(image_info.ImageHeight * (new_resolution.Vertical / image_info.ResolutionY), MidpointRounding.AwayFromZero));
            var processor = lazy_processor.Value;
            // The processor is pointed at the passed image first, so the resize acts on that image
            // and not on whatever it held before.
            processor.Image = image;

            processor.Resize(new Size(image_width, image_height), ResizeType.StretchImage);
            // The resolution is stamped after the resize, in inches with precision 0, so the
            // stored DPI matches the new pixel size.
            processor.Image.Resolution.Units = GraphicsUnit.Inch;
            processor.Image.Resolution.Precision = 0;
            processor.Image.Resolution.Dimensions = new SizeF((float)new_resolution.Horizontal, (float)new_resolution.Vertical);
            return new ChangeResolutionResult(new_resolution);
        }

        return new ChangeResolutionResult();
    }
}
