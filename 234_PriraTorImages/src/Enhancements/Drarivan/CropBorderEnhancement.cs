using Drarivan.ImagXpressSdk;
using Drarivan.ImagXpressSdk.Exceptions;
using Microsoft.Extensions.Logging;
using System.Drawing;
using PriraTor.Images.Drarivan;

namespace PriraTor.Images.Enhancements.Drarivan;

/// <summary>
/// Class CropBorderEnhancement.
/// Implements the <see cref="IProcessorEnhancement" />
/// </summary>
/// <seealso cref="IProcessorEnhancement" />
public class CropBorderEnhancement:
             IProcessorEnhancement
{
    private readonly ILogger _logger;

    /// <inheritdoc />
    public string Name => "Crop Border";

    /// <inheritdoc />
    public bool RequiresUndo { get; } = false;

    /// <summary>
    /// Initializes a new instance of the <see cref="CropBorderEnhancement"/> class.
    /// </summary>
    /// <param name="crop_border_pixels">The crop border pixels.</param>
    /// <param name="auto_crop_border_minimum_fill_percent">The automatic crop border minimum fill percent.</param>
    /// <param name="logger">The image processing logger.</param>
    public CropBorderEnhancement(int crop_border_pixels, decimal auto_crop_border_minimum_fill_percent, ILogger logger)
    {
        CropBorderPixels = crop_border_pixels;
        AutoCropBorderMinimumFillPercent = auto_crop_border_minimum_fill_percent;
        _logger = logger;
    }

    /// <summary>
    /// Gets the crop border pixels.
    /// </summary>
    public int CropBorderPixels { get; }

    /// <summary>
    /// Gets the automatic crop border minimum fill percent.
    /// </summary>
    public decimal AutoCropBorderMinimumFillPercent { get; }

    /// <inheritdoc />
    public IEnhancementResult Enhance(ImagXpress imagxpress, Processor processor)
    {
        if (CropImageBorder(processor, CropBorderTypeFromCropValue(CropBorderPixels), 
                CropBorderPixels, AutoCropBorderMinimumFillPercent))
        {
            return new EnhancementResult(EnhancementOutcome.Applied, Name);
        }
        else
        {
            return new EnhancementResult(EnhancementOutcome.NotApplied, Name);
        }
    }

    /// <summary>
    /// Crops the type of the border from crop value.
    /// </summary>
    /// <param name="crop_value">The crop value.</param>
    /// <returns><see cref="CropBorderTypes"/>.</returns>
    private static CropBorderTypes CropBorderTypeFromCropValue(int crop_value)
    {
        // Negative values and zero select the special modes. Any positive value is a fixed margin
        // in pixels.
        return crop_value switch
        {
            -4 => CropBorderTypes.TrimTopEdge,
            -3 => CropBorderTypes.AutoTrim,
            -2 => CropBorderTypes.CropTopHalf,
            -1 => CropBorderTypes.CropBottomHalf,
            0 => CropBorderTypes.AutoCrop,
            _ => CropBorderTypes.FixedValue,
        };
    }

    /// <summary>
    /// Crops the image border.
    /// </summary>
    /// <param name="processor">The processor.</param>
    /// <param name="crop_border_type">Type of the crop border.</param>
    /// <param name="crop_amount">The crop amount.</param>
    /// <param name="minimum_border_fill_percent">The minimum border fill percent.</param>
    /// <returns><c>true</c> if the crop operation succeeded, <c>false</c> otherwise.</returns>
    private bool CropImageBorder
    (Processor processor,
     CropBorderTypes crop_border_type, 
     int crop_amount,
     decimal minimum_border_fill_percent)
    {
        try
        {
            bool crop_succeeded = true;

            switch (crop_border_type)
            {
                case CropBorderTypes.AutoTrim:
                    if (!TrimImageEdges(processor))
                    {
                        return false;
                    }
                    // A percentage becomes a fraction, so 75 gives 0.75.
                    float border_tolerance = (float)(minimum_border_fill_percent / 100.0M);
                    processor.CropBorder(border_tolerance, global::Drarivan.ImagXpressSdk.CropType.AllEdges);
                    break;

                case CropBorderTypes.TrimTopEdge:
                    // The top-edge crop runs even when the trim fails, and the trim result is what
                    // gets reported.
                    crop_succeeded = TrimImageEdges(processor);
                    float top_border_tolerance = (float)(minimum_border_fill_percent / 100.0M);
                    // enforce only top edge using an IX CropBorderType
                    processor.CropBorder(top_border_tolerance, global::Drarivan.ImagXpressSdk.CropType.TopEdge);
                    break;

                case CropBorderTypes.CropTopHalf:
                    crop_succeeded = CropPageHalf(processor, PageHalfCropTypes.TopHalf);
                    break;

                case CropBorderTypes.CropBottomHalf:
                    crop_succeeded = CropPageHalf(processor, PageHalfCropTypes.BottomHalf);
                    break;

                case CropBorderTypes.AutoCrop:
                    // Bitonal pages get the stricter 0.8 tolerance, other pages 0.7.
                    float auto_crop_border_tolerance = IsBitonalImage(processor.Image) ? 0.8f : 0.7f;
                    processor.CropBorder(auto_crop_border_tolerance, global::Drarivan.ImagXpressSdk.CropType.AllEdges);
                    break;

                default:
                    {
                        // A fixed value here only ever arrives as a positive number, because zero
                        // and the negatives map to other modes.
                        if (crop_amount > 0)
                        {
                            // Each side shrinks by crop_amount. For example, 1000x800 with 50
                            // gives 50,50 at 900x700.
                            var crop_rectangle = System.Drawing.Rectangle.Inflate(new Rectangle(0, 0,
                            processor.Image.Width, processor.Image.Height), -crop_amount, -crop_amount);

                            crop_succeeded = new CropImageX(processor, crop_rectangle).Execute();
                        }
                    }
                    break;
            }

            return crop_succeeded;
        }
        catch (ProcessorException ipe) when (ipe.Result == ImagXpressErrorCodes.NoFeatureFoundError &&
                                             crop_border_type != CropBorderTypes.FixedValue)
        {
            // IX error #1027 (0x403)
            // Auto-cropping in IX has determined that the image does not requires cropping.
            // N.B. - attempting to crop the image regardless of the result raises its own exception (#1021).
            _logger.LogInformation("Auto-cropping determined that no cropping is required");
            // Does not apply to FixedValue. For the auto modes, "nothing to crop" counts as
            // success.
            return true;
        }
    }

    /// <summary>
    /// Determines whether [is white page when cropping].
    /// </summary>
    /// <param name="white_pixels">The white pixels.</param>
    /// <param name="total_pixels">The total pixels.</param>
    /// <param name="white_percentage">The white percentage.</param>
    /// <returns><c>true</c> if [is white page when cropping] [the specified white pixels]; otherwise, <c>false</c>.</returns>
    private static bool IsWhitePageWhenCropping(long white_pixels, long total_pixels, double white_percentage)
    {
        // Assumes total_pixels is above zero; the caller checks this before calling.
        return ((double)white_pixels / total_pixels) >= (white_percentage / 100.0);
    }

    /// <summary>
    /// Determines whether [is black page when cropping] [the specified black pixels].
    /// </summary>
    /// <param name="black_pixels">The black pixels.</param>
    /// <param name="total_pixels">The total pixels.</param>
    /// <param name="black_percentage">The black percentage.</param>
    /// <returns><c>true</c> if [is black page when cropping] [the specified black pixels]; otherwise, <c>false</c>.</returns>
    private static bool IsBlackPageWhenCropping(long black_pixels, long total_pixels, double black_percentage)
    {
        // Returns true when white makes up at most the given percentage, so the page is mostly
        // dark.
        return ((double)black_pixels / total_pixels) <= (black_percentage / 100.0);
    }

    /// <summary>
    /// Determines whether [is bitonal image] [the specified target image].
    /// </summary>
    /// <param name="target_image">The target image.</param>
    /// <returns><c>true</c> if [is bitonal image] [the specified target image]; otherwise, <c>false</c>.</returns>
    private static bool IsBitonalImage(global::Drarivan.ImagXpressSdk.ImageX target_image)
    {
        return target_image.BitsPerPixel == 1;
    }

    /// <summary>
    /// Trims the image edges.
    /// </summary>
    /// <param name="processor">The processor.</param>
    /// <returns><c>true</c> if the trim operation succeeded, <c>false</c> otherwise.</returns>
    private bool TrimImageEdges(Processor processor)
    {
        // calculate an edge trim margin     
        var info = new ImageInfoResolutionFixerDefault
                         (new ImageInfoFromImageX(processor.Image), _logger).Query();
        int edge_margin;
        // A resolution of zero or less falls back to a fixed 20-pixel margin.
        if (info.ResolutionX > 0)
        {
            // trim 1/10th of an inch...
            edge_margin = (int)Math.Truncate((double)info.ResolutionX / 10.0);
        }
        else
        {
            // default to trim 20 pixels...
            edge_margin = 20;
        }

        var trim_rectangle = System.Drawing.Rectangle.Inflate
            (new Rectangle
                 (x: 0, y: 0, width: info.ImageWidth, height: info.ImageHeight), -edge_margin, -edge_margin);
        
        return new CropImageX(processor, trim_rectangle).Execute();
    }

    /// <summary>
    /// Crops the page half.
    /// </summary>
    /// <param name="processor">The processor.</param>
    /// <param name="crop_type">Type of the crop.</param>
    /// <returns><c>true</c> if the crop operation succeeded, <c>false</c> otherwise.</returns>
    private bool CropPageHalf(Processor processor, PageHalfCropTypes crop_type)
    {
        var image_info = new ImageInfoResolutionFixerDefault
                         (new ImageInfoFromImageX(processor.Image), _logger).Query();
        // The full page is copied first so it can be put back after the trial half-crop has been
        // measured.
        var image_work = processor.Image.Copy();

        try
        {
            Rectangle half_crop_rectangle;
            Rectangle area_crop_rectangle;

            // A portrait page is split across its height and a landscape page across its width.
            // Either way, the half kept is the bottom or right one.
            if (image_info.ImageHeight > image_info.ImageWidth)
            {
                // Resultant portrait if top / bottom half crop
                half_crop_rectangle = new Rectangle(0, image_info.ImageHeight / 2, image_info.ImageWidth, (image_info.ImageHeight / 2) - 1);

                // If we need to crop half again, calc a rectangle about 1/12th of an inch up from the page centre
                int one_12th_of_an_inch = (int)Math.Truncate((double)image_info.ResolutionY / 12.0);
                area_crop_rectangle = new Rectangle(0, 0, image_info.ImageWidth, (image_info.ImageHeight / 2) - one_12th_of_an_inch);
            }
            else
            {
                // Resultant landscape if left / right half crop
                half_crop_rectangle = new Rectangle(image_info.ImageWidth / 2, 0, (image_info.ImageWidth / 2) - 1, image_info.ImageHeight);

                // If we need to crop half again, calc a rectangle about 1/12th of an inch in from the page centre
                int one_12th_of_an_inch = (int)Math.Truncate((double)image_info.ResolutionY / 12.0);
                area_crop_rectangle = new Rectangle(0, 0, (image_info.ImageWidth / 2) - one_12th_of_an_inch, image_info.ImageHeight);
            }

            // crop away to a half
            new CropImageX(processor, half_crop_rectangle).Execute();

            // Get the white / black pixels and total pixel counts
            var white_pixels = GetWhitePixelCount(processor);
            // If this is zero, the original copy is never restored, and the finally block disposes
            // it.
            var total_pixels = GetPixelCount(processor.Image);

            if (total_pixels > 0)
            {
                // The full page is restored before the final area crop. image_work is then cleared
                // so that finally does not dispose the image the processor now owns.
                TransferImageToProcessor(image_work, processor);
                image_work = null;

                switch (crop_type)
                {
                    case PageHalfCropTypes.TopHalf:
                        // Crops only when at least 97% of the measured half is white.
                        if (IsWhitePageWhenCropping(white_pixels, total_pixels, 97.0))
                        {
                            return new CropImageX(processor, area_crop_rectangle).Execute();
                        }
                        break;
                    case PageHalfCropTypes.BottomHalf:
                        // Crops only when at most 3% of the measured half is white.
                        if (IsBlackPageWhenCropping(white_pixels, total_pixels, 3.0))
                        {
                            return new CropImageX(processor, area_crop_rectangle).Execute();
                        }
                        break;
                }

            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            // After an error the original page is restored, so the processor is not left holding a
            // half-cropped image.
            if (image_work != null)
            {
                TransferImageToProcessor(image_work, processor);
                image_work = null;
            }
            return false;
        }
        finally
        {
            if (image_work != null)
            {
                image_work.Dispose();
            }
        }
        // Also reached when the half does not meet its test. The page is then restored uncropped,
        // but the result is still true.
        return true;
    }

    /// <summary>
    /// Gets the pixel count.
    /// </summary>
    /// <param name="image">The image.</param>
    /// <returns><c>long</c>.</returns>
    private static long GetPixelCount(global::Drarivan.ImagXpressSdk.ImageX image)
    {
        // Multiplies as long so that large pages do not overflow int.
        return Convert.ToInt64(image.Width) * Convert.ToInt64(image.Height);
    }

    /// <summary>
    /// Gets the white pixel count.
    /// </summary>
    /// <param name="processor">The processor.</param>
    /// <returns><c>long</c>.</returns>
    private static long GetWhitePixelCount(Processor processor)
    {
        // set the black and white colour as the 'default' white colour expected by ColorCount
        Color black_and_white_colour = Color.FromArgb(255, 255, 255, 255);

        return GetColourPixelCount(processor, 
            black_and_white_colour, 250, 255, 250, 255, 250, 255);
    }

    /// <summary>
    /// Gets the color pixel count.
    /// </summary>
    /// <param name="processor">The processor.</param>
    /// <param name="black_and_white_colour">The black and white colour.</param>
    /// <param name="red_min">The red minimum.</param>
    /// <param name="red_max">The red maximum.</param>
    /// <param name="green_min">The green minimum.</param>
    /// <param name="green_max">The green maximum.</param>
    /// <param name="blue_min">The blue minimum.</param>
    /// <param name="blue_max">The blue maximum.</param>
    /// <returns>System.Int64.</returns>
    private static long GetColourPixelCount(Processor processor, Color black_and_white_colour,
        int red_min, int red_max, int green_min, int green_max, int blue_min, int blue_max)
    {
        long pixel_count = 0;

        // Drarivan docs say that IX colour count for extended colour images should be a four bit colour (16 colours),
        //.. however setting red/green/blue constants didn't add up to give a white page in the hospital test file...

        if (IsBitonalImage(processor.Image))
        {
            // 2 colouir pallet, no point in loop colour count check, we need the default black / white pals colour count
            pixel_count = processor.ColorCount(black_and_white_colour);
        }
        else
        {
            // 6x6x6 = 216 calls to ColorCount, one for each near-white shade from 250 to 255.
            for (int red = red_min; red <= red_max; red++)
            {
                for (int green = green_min; green <= green_max; green++)
                {
                    for (int blue = blue_min; blue <= blue_max; blue++)
                    {
                        pixel_count += processor.ColorCount(Color.FromArgb(255, red, green, blue));
                    }
                }
            }
        }
        return pixel_count;
    }

    /// <summary>
    /// Transfers the image to processor.
    /// </summary>
    /// <param name="image">The image.</param>
    /// <param name="processor">The processor.</param>
    private static void TransferImageToProcessor(global::Drarivan.ImagXpressSdk.ImageX image, Processor processor)
    {
        // The current image is disposed before the swap unless it is the same image, since
        // disposing that would destroy the new one too.
        if (processor.Image == null || !processor.Image.Equals(image))
        {
            if (processor.Image != null)
            {
                processor.Image.Dispose();
                processor.Image = null;
            }

            processor.Image = image;
        }
    }

}
