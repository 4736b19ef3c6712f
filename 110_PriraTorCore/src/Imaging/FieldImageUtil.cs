/*
 * Prepares a cropped field zone image for recognition by running a configurable chain of image
 * operations on it through an ImageProcessor_Class instance. ApplyEnhancements is the main entry
 * point. It loads the zone image into the processor, erases template and dynamic omit zones, then
 * walks the field's enhancement order and sends each step to a processor call whose options the
 * private Create*Options helpers build from the field configuration. A running image scale starts
 * at 1×1 and is multiplied by resizing and smoothing. That scale is combined with the
 * template-to-image resolution ratio so that pixel sizes configured against the template still fit
 * after the image is rescaled. Exceptions raised during processing are mostly logged and turned
 * into a false result. At the end the processed image is released back into the caller's
 * reference.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Drawing.Extensions;
using PriraTor.Images;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Models;
using PriraTor.Ocr;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PriraTor.Core.Imaging;

public static class FieldImageUtil
{
    /// <summary>
    /// Upper resolution in dots per inch for barcode zones. ApplyZoneImageResizing resamples a
    /// barcode zone image to exactly these values on both axes when either axis exceeds its limit.
    /// </summary>
    const int BCR_ZONE_MAXIMUM_RESX = 400;
    const int BCR_ZONE_MAXIMUM_RESY = 400;

    /// <summary>
    /// Builds the colour replacement list used by Advanced binarisation. The start, end and
    /// replacement colours come from the field's RGB components. Color.FromArgb throws if any
    /// component is outside 0–255, and the caller's try block turns that into a false outcome. An
    /// empty configured range adds no replacement, and default options are returned.
    /// </summary>
    private static AdvancedBinariseOptions CreateFieldAdvancedBinariseOptions(KfiFieldConfiguration field_settings)
    {
        AdvancedBinariseOptions options = new();
        ReplaceColourRangeOptions replaceColourRange = new();

        replaceColourRange.Range.Start = System.Drawing.Color.FromArgb(field_settings.ColourRedStart, field_settings.ColourGreenStart, field_settings.ColourBlueStart);
        replaceColourRange.Range.End = System.Drawing.Color.FromArgb(field_settings.ColourRedEnd, field_settings.ColourGreenEnd, field_settings.ColourBlueEnd);
        replaceColourRange.NewColour = System.Drawing.Color.FromArgb(field_settings.ColourRedReplace, field_settings.ColourGreenReplace, field_settings.ColourBlueReplace);

        if (!replaceColourRange.IsEmpty())
        {
            if (field_settings.ColourDropoutType == ColourDropoutTypes.Background)
            {
                //In order to maintain incrementing colour values for colours between the start range and end range we have to
                // make a series of colour changes on ignored colour ranges and replace them
                IEnumerable<ColourRange> exclude_ranges = ExclusiveColourRanges.Create(replaceColourRange.Range);

                // Opaque white replaces every excluded range. These entries are added before the
                // configured range, so the configured range comes last in ReplaceColourRanges.
                var set_colour = System.Drawing.Color.FromArgb(255, 255, 255, 255);
                foreach (var exclude_range in exclude_ranges)
                {
                    options.ReplaceColourRanges.Add(new ReplaceColourRangeOptions(exclude_range, set_colour));
                }
            }
            // The configured range is added for both dropout types. Only Background dropout gets
            // the extra excluded ranges in front of it.
            options.ReplaceColourRanges.Add(replaceColourRange);
        }
        return options;

    }

    /// <summary>
    /// Maps RotateZoneBy, compared as an int against TemplateRotationTypes values, to degrees:
    /// counter-clockwise 90 gives -90, 180 gives 180 and clockwise 90 gives 90. Any other value
    /// leaves the angle at 0.
    /// </summary>
    private static ImageRotateOptions CreateFieldRotationOptions(KfiFieldConfiguration field_settings)
    {
        int rotate_zone_by = 0;
        switch(field_settings.RotateZoneBy)
        {
            case (int)TemplateRotationTypes.RotateCounterClockwise90:
                rotate_zone_by = -90;
                break;
            case (int)TemplateRotationTypes.Rotate180:
                rotate_zone_by = 180;
                break;
            case (int)TemplateRotationTypes.RotateClockwise90:
                rotate_zone_by = 90;
                break;
        }
        return new ImageRotateOptions(rotate_zone_by);

    }

    /// <summary>
    /// Shear uses the configured angle and pads exposed areas with white, passed as an ARGB int.
    /// </summary>
    private static ImageShearOptions CreateFieldShearOptions(KfiFieldConfiguration field_settings)
    {
        return new ImageShearOptions
        {
            ShearAngle = field_settings.ZoneShearAngle,
            PadColour = System.Drawing.Color.White.ToArgb()
        };
    }

    /// <summary>
    /// Speckle width and height both come from the single ZoneDespecklePixels setting, so the
    /// speckle box is square and is not adjusted for image scale.
    /// </summary>
    private static ImageDespeckleOptions CreateFieldDespeckleOptions(KfiFieldConfiguration field_settings)
    {
        return new ImageDespeckleOptions
        {
            SpeckleHeight = field_settings.ZoneDespecklePixels,
            SpeckleWidth = field_settings.ZoneDespecklePixels
        };
    }

    /// <summary>
    /// Converts configured comb sizes to current image pixels. Height and horizontal line thickness
    /// scale with the vertical factor; spacing and vertical line thickness scale with the
    /// horizontal one. Example: a comb height of 20 with image_scale.Height 1.5 gives 30, while a
    /// thickness of 3 gives 4.5, which Math.Round's default to-even rounding turns into 4.
    /// </summary>
    private static ImageCombRemovalOptions CreateFieldCombRemovalOptions(KfiFieldConfiguration field_settings, SizeF image_scale)
    {
        return new ImageCombRemovalOptions
        {
            CombHeight = System.Convert.ToInt32(System.Math.Round(field_settings.CombRemovalHeight * image_scale.Height)),
            HorizontalLineThickness = System.Convert.ToInt32(System.Math.Round(field_settings.CombRemovalThickness * image_scale.Height)),
            VerticalLineThickness = System.Convert.ToInt32(System.Math.Round(field_settings.CombRemovalThickness * image_scale.Width)),
            CombSpacing = System.Convert.ToInt32(System.Math.Round(field_settings.CombRemovalSpacing * image_scale.Width))
        };
    }

    /// <summary>
    /// Scales configured line removal sizes to current image pixels. Horizontal length and maximum
    /// thickness use the width factor, and vertical length uses the height factor. MaximumGap and
    /// MinimumAspectRatio pass through unscaled.
    /// </summary>
    private static ImageLineRemovalOptions CreateFieldLineRemovalOptions(KfiFieldConfiguration field_settings, SizeF image_scale)
    {
        var lineRemovalOptions = new ImageLineRemovalOptions
        {
            MinimumHorizontalLength = System.Convert.ToInt32(System.Math.Round(field_settings.RemoveHLinesMinLength * image_scale.Width)),
            MinimumVerticalLength = System.Convert.ToInt32(System.Math.Round(field_settings.RemoveVLinesMinLength * image_scale.Height)),
            MaximumGap = field_settings.ZoneRemoveLineMaxPixelGapWidth,
            MaximumThickness = System.Convert.ToInt32(System.Math.Round(field_settings.ZoneRemoveLineLteWidthPixels * image_scale.Width)),
            MinimumAspectRatio = field_settings.RemoveLinesMinimumAspectRatio
        };

        // If the character repair size isn't specifically set then we use an estimated default based
        // on the minimum horizontal line length
        if (field_settings.RemoveLinesCharacterRepairSize == -1)
        {
            // The default is clamped to 0–100. A scaled minimum horizontal length of 150 gives
            // 100, 40 gives 40, and a negative value gives 0.
            lineRemovalOptions.CharacterRepairSize = System.Math.Max(System.Math.Min(lineRemovalOptions.MinimumHorizontalLength, 100), 0);
        }
        else
        {
            // An explicit repair size is scaled by the vertical factor, unlike the horizontal
            // length the default is taken from.
            lineRemovalOptions.CharacterRepairSize = System.Convert.ToInt32(System.Math.Round(field_settings.RemoveLinesCharacterRepairSize * image_scale.Height));
        }
        return lineRemovalOptions;
    }

    /// <summary>
    /// Thickens the loaded image using EnhancementThickerCustomValues as "width" or "width,height".
    /// Any other entry count, such as three entries, keeps both amounts at 1, and an unparsable
    /// entry also falls back to 1. The horizontal result is overwritten, so the returned value is
    /// that of the vertical pass. Any exception, including one from a null custom values string,
    /// yields false.
    /// </summary>
    private static bool DilateZoneImage(ImageProcessor_Class image_processor, KfiFieldConfiguration field_settings, ILogger logger)
    {
        bool outcome = false;
        try
        {
            ImageDilateOptions options = new();

            var custom_values = field_settings.EnhancementThickerCustomValues.Split(',');
            int width_amount = 1;
            int height_amount = 1;

            // Example: "3" gives 3 in both directions. An empty string splits into one empty
            // entry, which fails to parse and gives 1.
            if (custom_values.Length == 1)
            {
                width_amount = ToInt32(custom_values[0], 1);
                height_amount = ToInt32(custom_values[0], 1);
            }

            // Example: "3,2" gives width 3 and height 2.
            if (custom_values.Length == 2)
            {
                width_amount = ToInt32(custom_values[0], 1);
                height_amount = ToInt32(custom_values[1], 1);
            }

            // Do horizontal dilation first
            options.Amount = width_amount;
            options.Direction = DilateDirection.Horizontal;
            outcome = image_processor.DilateImage(options);

            // Then do vertical dilation second
            options.Amount = height_amount;
            options.Direction = DilateDirection.Vertical;
            outcome = image_processor.DilateImage(options);

        }
        catch (System.Exception ex)
        {
            logger.LogError("{ex}", ex);
            outcome = false;
        }
        return outcome;
    }

    /// <summary>
    /// Converts a given <paramref name="value"/> to an integer
    /// </summary>
    /// <param name="value">The value to convert</param>
    /// <param name="default_value">The default value that should be returned if no conversion can be made</param>
    /// <returns>If successful returns an integer of the provided value, if unsuccessful then <paramref name="default_value"/></returns>
    private static int ToInt32(string value, int default_value)
    {
        // TryParse rejects null, empty text and values outside the int range, so "abc" or
        // "99999999999" return default_value.
        if (!int.TryParse(value, out int converted_value))
        {
            return default_value;
        }
        return converted_value;
    }

    /// <summary>
    /// Thinning counterpart of DilateZoneImage. It parses EnhancementThinnerCustomValues the same
    /// way: one value for both directions, two for width then height, otherwise 1 each. It erodes
    /// horizontally, then vertically, and returns the vertical pass's result, or false on an
    /// exception.
    /// </summary>
    private static bool ErodeZoneImage(ImageProcessor_Class image_processor, KfiFieldConfiguration field_settings, ILogger logger)
    {
        bool outcome = false;
        try
        {
            ImageErodeOptions options = new();

            var custom_values = field_settings.EnhancementThinnerCustomValues.Split(',');
            int width_amount = 1;
            int height_amount = 1;

            if (custom_values.Length == 1)
            {
                width_amount = ToInt32(custom_values[0], 1);
                height_amount = ToInt32(custom_values[0], 1);
            }

            if (custom_values.Length == 2)
            {
                width_amount = ToInt32(custom_values[0], 1);
                height_amount = ToInt32(custom_values[1], 1);
            }

            // Do horizontal erode first
            options.Amount = width_amount;
            options.Direction = ErodeDirection.Horizontal;
            outcome = image_processor.ErodeImage(options);

            // Then do vertical erode second
            options.Amount = height_amount;
            options.Direction = ErodeDirection.Vertical;
            outcome = image_processor.ErodeImage(options);

        }
        catch (System.Exception ex)
        {
            logger.LogError("{ex}", ex);
            outcome = false;
        }
        return outcome;
    }

    #region DynamicOmitZones

    /// <summary>
    /// Returns the indexes of fields on the given template page that are flagged UseAsOmitZone.
    /// Page numbers below 1 are clamped, so 0 or -3 are looked up as page 1. ToList runs the query
    /// inside the try, so a failure during enumeration is logged and becomes an empty sequence
    /// instead of escaping into the caller's loop.
    /// </summary>
    private static IEnumerable<int> GetFieldDynamicOmitZones(KfiConfiguration kfi_settings, int template_page_number, ILogger logger)
    {
        template_page_number = System.Math.Max(1, template_page_number);

        try
        {
            return kfi_settings
                        .FieldsWithZoneOnPageNumber(template_page_number)
                        .Where(field => field.UseAsOmitZone)
                        .Select(field => field.Index)
                        .ToList();
        }
        catch (System.Exception ex)
        {
            logger.LogError("{ex}", ex);
        }
        return Enumerable.Empty<int>();
    }

    /// <summary>
    /// Field-level wrapper that takes the page number from the field's zone. It always treats the
    /// loaded image as cropped to field_zone_rect, so erased areas are shifted into zone-local
    /// coordinates.
    /// </summary>
    private static bool ApplyTemplateOmitZones(ImageProcessor_Class image_processor, KfiConfiguration kfi_settings, KfiFieldConfiguration field_settings, System.Drawing.Rectangle field_zone_rect, ZonalPageInfo page_info, ILogger logger)
    {
       return  ApplyTemplateOmitZones(image_processor, kfi_settings, field_settings.ZonePageNumber, field_zone_rect, page_info, image_is_cropped: true, logger);
    }

    /// <summary>
    /// Applies template omit zones to the given <paramref name="image_processor"/>
    /// </summary>
    /// <param name="image_processor">The IP we want to apply this to</param>
    /// <param name="kfi_settings">KFI being processed</param>
    /// <param name="page_number">The page number of the current image</param>
    /// <param name="field_zone_rect">The zone of the original image that we're working with in absolute pixels</param>
    /// <param name="page_info">Page information of the current page</param>
    /// <param name="image_is_cropped">Whether or not the loaded image was cropped relative to <paramref name="field_zone_rect"/></param>
    /// <param name="logger">Logger</param>
    public static bool ApplyTemplateOmitZones(ImageProcessor_Class image_processor, KfiConfiguration kfi_settings, int page_number, System.Drawing.Rectangle field_zone_rect, ZonalPageInfo page_info, bool image_is_cropped, ILogger logger)
    {
        // Stays true when nothing is erased. Otherwise it holds the result of the last erase
        // performed, or false after an exception.
        bool outcome = true;
        try
        {
            // A page without template settings erases nothing.
            if (kfi_settings.TemplatePageExists(page_number))
            {
                KfiTemplatePageConfiguration page_settings = kfi_settings.TemplatePageByNumber(page_number);
                ImageInfo image_info = image_processor.GetImageInfo();
                // Ratio of the loaded image's resolution to the template page's. Example: a 400
                // dpi image against a 200 dpi template gives 2, so template pixel coordinates
                // double.
                double resolution_ratio_x = image_info.ResolutionX / page_settings.HorizontalResolution;
                double resolution_ratio_y = image_info.ResolutionY / page_settings.VerticalResolution;

                foreach (OmitZoneConfiguration omit_zone_item in page_settings.OmitZones)
                {
                    System.Drawing.Rectangle omit_zone_rect = System.Drawing.Rectangle.FromLTRB(omit_zone_item.Left, omit_zone_item.Top, omit_zone_item.Right, omit_zone_item.Bottom);

                    // Zero-sized zones are skipped before any scaling.
                    if (omit_zone_rect.Width == 0 || omit_zone_item.Height == 0)
                    {
                        logger.LogDebug("Skipping omit zone with height = 0 or width = 0");
                        continue;
                    }

                    // With registration point alignment, the zone's top-left corner is
                    // re-estimated from where the template's registration points were found on
                    // this page, so the omit zone follows shifts in the scanned page.
                    if(page_settings.TemplateAlignmentType == TemplateAlignmentTypes.RegistrationPoints && page_settings.UseRegistrationPoints())
                    {
                        var template_points = page_settings.RegistrationPoints.Select(p => p.ToPoint()).ToArray();

                        var omit_zone_point = new System.Drawing.Point(omit_zone_rect.Left, omit_zone_rect.Top);

                        var image_size = new System.Drawing.Size(image_info.ImageWidth, image_info.ImageHeight);
                        var template_ratio = new PointF((float)resolution_ratio_x, (float)resolution_ratio_y);

                        System.Drawing.PointF scale_ratio;
                        // On success, the estimate's adjusted corner and size ratio are used with
                        // a scale of 1. On failure, the code falls back to plain resolution
                        // scaling of the original corner with no size correction. Missing found
                        // points are passed as an empty array.
                        if (Point_Code.GetAverageZoneTopLeftCornerEstimate(
                                    template_points,
                                    page_info.FoundPoints?.ToArray() ?? [],
                                    omit_zone_point,
                                    template_ratio,
                                    image_size,
                                    logger,
                                    out System.Drawing.Point adjusted_omit_zone,
                                    out System.Drawing.PointF size_ratio))
                        {
                            scale_ratio = new System.Drawing.PointF(1f, 1f);
                        }
                        else
                        {
                            scale_ratio = template_ratio;
                            adjusted_omit_zone = omit_zone_point;
                            size_ratio = new System.Drawing.PointF(1f, 1f);
                        }

                        // Position is clamped at 0, so a corner estimated beyond the top or left
                        // edge starts at the edge. Width and height are not clamped.
                        omit_zone_rect.X = System.Math.Max(0, System.Convert.ToInt32(System.Math.Round(adjusted_omit_zone.X * scale_ratio.X)));
                        omit_zone_rect.Y = System.Math.Max(0, System.Convert.ToInt32(System.Math.Round(adjusted_omit_zone.Y * scale_ratio.Y)));

                        // Size is scaled by both the estimate's size ratio and the scale ratio. On
                        // the fallback path size_ratio is 1, which gives the same result as the
                        // resolution-only branch.
                        omit_zone_rect.Width = System.Convert.ToInt32(System.Math.Round(omit_zone_rect.Width * (size_ratio.X * scale_ratio.X)));
                        omit_zone_rect.Height = System.Convert.ToInt32(System.Math.Round(omit_zone_rect.Height * (size_ratio.Y * scale_ratio.Y)));
                    }
                    else
                    {

                        // Resolution-only scaling. Example with ratio 2: a template zone at left
                        // 100, top 50, 60 wide and 20 high becomes left 200, top 100, 120 wide and
                        // 40 high.
                        omit_zone_rect.X = System.Convert.ToInt32(System.Math.Round((omit_zone_rect.Left * resolution_ratio_x)));
                        omit_zone_rect.Y = System.Convert.ToInt32(System.Math.Round((omit_zone_rect.Top * resolution_ratio_y)));

                        omit_zone_rect.Width = System.Convert.ToInt32(System.Math.Round(((double)omit_zone_rect.Width * resolution_ratio_x)));
                        omit_zone_rect.Height = System.Convert.ToInt32(System.Math.Round(((double)omit_zone_rect.Height * resolution_ratio_y)));
                    }

                    // Only the overlap with the field zone is erased. Example: a scaled omit zone
                    // (150, 200, 100, 50) lying inside a field zone at (120, 180, 300, 100) is
                    // unchanged by Intersect. For a cropped image it is then offset to (30, 20,
                    // 100, 50) in zone-local pixels.
                    if (omit_zone_rect.IntersectsWith(field_zone_rect))
                    {
                        omit_zone_rect = System.Drawing.Rectangle.Intersect(omit_zone_rect, field_zone_rect);
                        // When the loaded image is the full page, page and image coordinates
                        // already agree, so no offset is applied.
                        if (image_is_cropped)
                        {
                            omit_zone_rect.Offset(-field_zone_rect.X, -field_zone_rect.Y);
                        }

                        logger.LogDebug("Applying template omit zone " + omit_zone_rect.ToString());
                        outcome = image_processor.EraseArea(new EraseAreaOptions(omit_zone_rect));
                    }
                    else
                    {
                        logger.LogDebug("Skipping template omit zone " + omit_zone_rect.ToString());
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            logger.LogError("{ex}", ex);
            outcome = false;
        }
        return outcome;
    }

    /// <summary>
    /// Erases the zones of earlier fields flagged UseAsOmitZone from this field's image. A field is
    /// used only if its index is lower than the current field's and exists in the context's Fields
    /// list, so a field never blanks itself or uses a later one. Rectangles are taken as stored,
    /// without template scaling, and are always offset into zone-local coordinates.
    /// </summary>
    private static bool ApplyDynamicOmitZones(ImageProcessor_Class image_processor, IKfiContext kfi_context, KfiFieldConfiguration field_settings, System.Drawing.Rectangle field_zone_rect, ZonalPageInfo page_info, ILogger logger)
    {
        bool outcome = true;
        try
        {
            var omit_zone_fields = GetFieldDynamicOmitZones(kfi_context.KfiConfiguration, field_settings.ZonePageNumber, logger);
            foreach (var field_index in omit_zone_fields)
            {
                // Example: for field index 5, omit-zone fields 2 and 4 qualify, while 5 and 7 are
                // ignored.
                if (field_index < field_settings.Index && field_index < kfi_context.Fields.Count)
                {
                    // Each earlier field's runtime state supplies the rectangle. A field whose
                    // zone has not been set by then has an empty rectangle and is skipped.
                    var omit_zone_rect = kfi_context.Fields[field_index].State.ZoneRectangle;

                    if (omit_zone_rect.IsEmpty)
                    {
                        continue;
                    }

                    if (omit_zone_rect.IntersectsWith(field_zone_rect))
                    {
                        omit_zone_rect = System.Drawing.Rectangle.Intersect(omit_zone_rect, field_zone_rect);
                        omit_zone_rect.Offset(-field_zone_rect.X, -field_zone_rect.Y);

                        logger.LogDebug("Applying dynamic omit zone " + omit_zone_rect.ToString());
                        var erase_options = new EraseAreaOptions(omit_zone_rect);
                        outcome = image_processor.EraseArea(erase_options);
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            logger.LogError("{ex}", ex);
            outcome = false;
        }
        return outcome;
    }

    #endregion

    /// <summary>
    /// Runs the resizing steps in a fixed order: barcode resampling, OCR minimum-size padding, then
    /// horizontal and vertical percentage resizing. resize_factor accumulates the scale change from
    /// the resampling steps, and image_was_resized reports whether any of them ran. Padding adds
    /// pixels without changing the factor. Each step reads fresh image info, so it sees the
    /// previous step's result.
    /// </summary>
    private static bool ApplyZoneImageResizing(ImageProcessor_Class image_processor, KfiFieldConfiguration field_settings, ILogger logger, out bool image_was_resized, out SizeF resize_factor)
    {
        bool outcome = true;

        resize_factor = new(1f,1f);
        image_was_resized = false;
        try
        {
            // Maximum 400dpi required for Drarivan
            if (field_settings.RecognitionType == RecognitionTypes.Barcode)
            {
                ImageInfo image_info = image_processor.GetImageInfo();
                // Either axis above the limit triggers resampling of both axes to exactly 400 dpi.
                // Example: a 600 dpi zone 1200 pixels wide becomes 800 pixels wide, and the width
                // factor is multiplied by 400/600. An axis that is already below 400 dpi is scaled
                // up to 400.
                if (image_info.ResolutionX > BCR_ZONE_MAXIMUM_RESX || image_info.ResolutionY > BCR_ZONE_MAXIMUM_RESY)
                {
                    ImageResizeOptions resize_options = new();
                    resize_options.ImageWidth = ResizeIntegerByScale(image_info.ImageWidth, image_info.ResolutionX, BCR_ZONE_MAXIMUM_RESX);
                    resize_options.ImageHeight = ResizeIntegerByScale(image_info.ImageHeight, image_info.ResolutionY, BCR_ZONE_MAXIMUM_RESY);
                    resize_options.ResolutionX = BCR_ZONE_MAXIMUM_RESX;
                    resize_options.ResolutionY = BCR_ZONE_MAXIMUM_RESY;
                    resize_options.UpdateResolution = true;

                    logger.LogDebug($"Current image HR={image_info.ResolutionX}, VR={image_info.ResolutionY}");
                    logger.LogDebug($"Reduced image HR={BCR_ZONE_MAXIMUM_RESX}, VR={BCR_ZONE_MAXIMUM_RESY}");

                    // Resize the image
                    outcome = image_processor.ResizeImage(resize_options);
                    logger.LogTrace("ResizeImage=" + outcome.ToString());

                    // Log the resizing factor
                    resize_factor.Width *= (float)CalculateScaleResizeFactor(image_info.ResolutionX, BCR_ZONE_MAXIMUM_RESX);
                    resize_factor.Height *= (float)CalculateScaleResizeFactor(image_info.ResolutionY, BCR_ZONE_MAXIMUM_RESY);

                    image_was_resized = true;
                }
            }

            // Padding runs after barcode resampling and before percentage resizing, so the
            // percentage steps scale the padded image.
            if (field_settings.RecognitionType == RecognitionTypes.OpticalCharacter)
            {
                ImageInfo image_info = image_processor.GetImageInfo();
                // The OCR service is queried for the minimum size for this image. Only the missing
                // width or height is added, on the right and bottom, so existing content keeps its
                // position. Example: a 20×50 image with a 30×40 minimum gets only Right set, to
                // 10.
                var min_image_size = OcrService.Instance.QueryLimits().MinimumSizeFor(image_info);
                if (image_info.ImageHeight < min_image_size.Height || image_info.ImageWidth < min_image_size.Width)
                {
                    var current_image_size = new Size(image_info.ImageWidth, image_info.ImageHeight);
                    var target_image_size = new Size
                    {
                        Width = System.Math.Max(min_image_size.Width, image_info.ImageWidth),
                        Height = System.Math.Max(min_image_size.Height, image_info.ImageHeight)
                    };

                    ImagePadOptions pad_options = new();
                    if (image_info.ImageWidth < min_image_size.Width)
                    {
                        pad_options.Right = min_image_size.Width - image_info.ImageWidth;
                    }

                    if (image_info.ImageHeight < min_image_size.Height)
                    {
                        pad_options.Bottom = min_image_size.Height - image_info.ImageHeight;
                    }

                    logger.LogDebug("Padding image to meet minimum height and width requirements for OCR engine. CurrentSize={CurrentSize} NewSize={NewSize}", current_image_size, target_image_size);
                    outcome = image_processor.PadImage(pad_options);
                    logger.LogTrace("PadImage=" + outcome.ToString());
                }
            }

            // Resize the image horizontally if not set to 100% (none)
            if (field_settings.ResizeZoneHorizontally > 0 && field_settings.ResizeZoneHorizontally != 100)
            {
                ImageInfo image_info = image_processor.GetImageInfo();
                ImageResizeOptions resize_options = new();
                resize_options.ImageWidth = ResizeIntegerByScale(image_info.ImageWidth, 100, field_settings.ResizeZoneHorizontally);
                resize_options.ImageHeight = image_info.ImageHeight;
                outcome = image_processor.ResizeImage(resize_options);
                logger.LogTrace("ResizeImageX=" + outcome.ToString());

                // Log the resizing factor
                resize_factor.Width *= (float)CalculateScaleResizeFactor(100, field_settings.ResizeZoneHorizontally);
                image_was_resized = true;
            }

            // Resize the image vertically if not set to 100% (none)
            if (field_settings.ResizeZoneVertically > 0 && field_settings.ResizeZoneVertically != 100)
            {
                // Reads the image info again, so vertical resizing starts from the width the
                // horizontal step produced.
                ImageInfo image_info = image_processor.GetImageInfo();
                ImageResizeOptions resize_options = new();
                resize_options.ImageHeight = ResizeIntegerByScale(image_info.ImageHeight, 100, field_settings.ResizeZoneVertically);
                resize_options.ImageWidth = image_info.ImageWidth;
                outcome = image_processor.ResizeImage(resize_options);
                logger.LogTrace("ResizeImageY=" + outcome.ToString());

                // Log the resizing factor
                resize_factor.Height *= (float)CalculateScaleResizeFactor(100, field_settings.ResizeZoneVertically);
                image_was_resized = true;
            }
        }
        catch (System.Exception ex)
        {
            logger.LogError("{ex}", ex);
            outcome = false;
        }

        return outcome;
    }

    /// <summary>
    /// Calculates the resize factor between two currently scales
    /// </summary>
    /// <param name="current_scale">The current scale</param>
    /// <param name="new_scale">The new scale</param>
    /// <returns>The resize factor required when going from one scale to another.</returns>
    private static double CalculateScaleResizeFactor(double current_scale, double new_scale) => new_scale / current_scale;

    /// <summary>
    /// Resizes an integer value by scale, returning the delivered value.
    /// </summary>
    /// <param name="int_value">The value being resized</param>
    /// <param name="current_scale">The existing scale</param>
    /// <param name="new_scale">The new scale</param>
    /// <returns>A value that represents: <paramref name="int_value"/>*(<paramref name="new_scale"/>/<paramref name="current_scale"/>) </returns>
    private static int ResizeIntegerByScale(int int_value, double current_scale, double new_scale)
    {
        double resize_factor = CalculateScaleResizeFactor(current_scale, new_scale);

        // AwayFromZero rounds exact halves away from zero. Example: 5 pixels at a factor of 0.5
        // gives 2.5, which becomes 3, whereas the default to-even rounding used elsewhere in this
        // class would give 2.
        return System.Convert.ToInt32(System.Math.Round(int_value * resize_factor, System.MidpointRounding.AwayFromZero));
    }

    /// <summary>
    /// Apply the rotation established within the field
    /// </summary>
    internal static bool ApplyFieldRotation(KfiFieldConfiguration field, ImageProcessor_Class image_processor, ILogger logger)
    {
        // Unlike the Rotate enhancement step, this applies the mapped angle without checking it,
        // so an unmapped RotateZoneBy still calls RotateImage with 0 degrees.
        try
        {
            var options = CreateFieldRotationOptions(field);
            logger.LogDebug($"RotatationAngle = {options.RotationAngle}");
            return image_processor.RotateImage(options);
        }
        catch (System.Exception ex)
        {
            logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Attempts to apply image enhancements to the briefly loaded image included inside the <paramref name="zone_image"/> object.
    /// </summary>
    /// <param name="image_processor">The instance in which we want to use to process the image enhancements on the <paramref name="zone_image"/> object.</param>
    /// <param name="kfi_context">DI context for managing the Conversion Controller environment</param>
    /// <param name="field_settings">The field configuration and context we're enhancing. This object can be modified as enhancement processes may activate or deactivate processes to support alternative processes.</param>
    /// <param name="field_zone_rect">The rectangle mapping the zone within the current image relative to the current resolution.</param>
    /// <param name="page_info">The page information context for the current image</param>
    /// <param name="logger">General logger</param>
    /// <param name="zone_image">The image to have enhancements applied to.</param>
    /// <param name="image_scale">The scale that the zone image has been resized by.</param>
    /// <param name="dynamic_enhancement">Whether or not to apply any dynamic enhancements - Ex: Thickening, Thinning</param>
    /// <returns>True if the enhancements outcome was successful, false if there was a problem with the enhancement.</returns>
    internal static bool ApplyEnhancements(ImageProcessor_Class image_processor, IKfiContext kfi_context, KfiFieldConfiguration field_settings, Rectangle field_zone_rect, ZonalPageInfo page_info, ILogger logger, ref ImageX zone_image, out SizeF image_scale, DynamicEnhancements dynamic_enhancement = DynamicEnhancements.None)
    {
        // outcome is overwritten by each step that runs. The returned value therefore reflects the
        // last step executed, or false after an exception or a failed load, not a combination of
        // all steps.
        bool outcome = true;
        // image_scale is multiplied only by the Resize and Smooth steps. Enhancements that run
        // earlier in the order see a smaller scale than those that run after them.
        image_scale = new(1f,1f);
        logger.LogDebug("Assigning zone image to ImageProcessor");

        // LoadImage hands zone_image to the processor. The code after the try block and the else
        // branch take it back on every path, through ReleaseImage or DisposeImage.
        if (image_processor.LoadImage(zone_image))
        {
            try
            {
                // Stays 1×1 when the zone's page has no template settings, in which case comb and
                // line sizes are scaled only by image_scale.
                var template_page_ratio = new SizeF(1f, 1f);
                //Apply Template Omit Zones if provided
                if (kfi_context.KfiConfiguration.TemplatePageExists(field_settings.ZonePageNumber))
                {
                    var page_settings = kfi_context.KfiConfiguration.TemplatePageByNumber(field_settings.ZonePageNumber);

                    // We can't to a direct calculation off of the template page vertical/horizontal resolution as the both images are not equal so
                    // we're calculating the resolution between the two images
                    var image_info = image_processor.GetImageInfo();
                    template_page_ratio.Width = (float)(image_info.ResolutionX / page_settings.HorizontalResolution);
                    template_page_ratio.Height = (float)(image_info.ResolutionY / page_settings.VerticalResolution);

                    if (page_settings.HasOmitZones())
                    {
                        outcome = ApplyTemplateOmitZones(image_processor, kfi_context.KfiConfiguration, field_settings, field_zone_rect, page_info, logger);
                        logger.LogDebug("ApplyFieldOmitZones=" + outcome.ToString());
                    }
                }

                // Dynamic omit zones run regardless of template settings and after the template
                // omit zones. Their result replaces the template omit zone result in outcome.
                outcome = ApplyDynamicOmitZones(image_processor, kfi_context, field_settings, field_zone_rect, page_info, logger);
                logger.LogDebug("ApplyDynamicOmitZones=" + outcome.ToString());

                // The order comes from the field configuration, so the same set of enhancements
                // can produce different images. Steps limited to 1-bit images only run if earlier
                // steps left the image bitonal.
                foreach (var enhancement in field_settings.GetEnhancementOrder())
                {
                    switch (enhancement)
                    {
                        case FieldEnhancements.Binarise:
                            // Zone Image Binarise/Colour Conversion
                            ColourConversions colour_conversion = field_settings.ColourConversion;
                            // True here means the selected conversion already produces a bitonal
                            // image, so no forced binarisation is needed.
                            bool zoneRecognitionRequiresBinarisation;                            
                            switch(colour_conversion)
                            {
                                // These two conversions already produce a bitonal image.
                                case ColourConversions.Binarise:
                                case ColourConversions.Advanced:
                                    zoneRecognitionRequiresBinarisation = true;
                                    break;

                                // All other conversions may leave an image that isn't bitonal
                                default:
                                    zoneRecognitionRequiresBinarisation = false;
                                    break;
                            }


                            /*
                             * If this is a regular zone, we need to binarise it unless the colour conversion is set to advanced.
                             */
                            if (!zoneRecognitionRequiresBinarisation && ZoneRecognitionRequiresBinarisation(field_settings))
                            {
                                logger.LogInformation($"Forcing on binarisation for field {field_settings.Index + 1} '{field_settings.Name}' as the recognition is set to {field_settings.RecognitionType} and the selected recognition engine requires bitonal images");
                                // The change is written into the caller's field configuration, so
                                // it persists after this call and the next switch sees Binarise.
                                // Example: a BitonalOCR field set to HighQualityBinarise is
                                // switched to plain Binarise.
                                field_settings.ColourConversion = ColourConversions.Binarise;
                            }

                            // Conversions other than the three handled here leave the image
                            // unchanged in this step.
                            switch (field_settings.ColourConversion)
                            {
                                case ColourConversions.Binarise:
                                case ColourConversions.HighQualityBinarise:
                                    // Both standard modes use the same Binarise call, with the
                                    // conversion value passed along.
                                    outcome = image_processor.Binarise(field_settings.ColourConversion);
                                    logger.LogDebug("Binarise={outcome}", outcome);
                                    break;

                                case ColourConversions.Advanced:
                                    AdvancedBinariseOptions advancedBinariseOptions = CreateFieldAdvancedBinariseOptions(field_settings);
                                    outcome = image_processor.BinariseAdvanced(advancedBinariseOptions);
                                    logger.LogDebug("AdvancedBinarise={outcome}", outcome);
                                    break;
                            }

                            break;

                        case FieldEnhancements.Deskew:
                            if (field_settings.EnableZoneDeskew)
                            {
                                var options = ImageDeskewOptions.CreateDefault();
                                // The deskew output values are discarded; only the success flag is
                                // kept.
                                outcome = image_processor.DeskewImage(options, out _, out _);
                                logger.LogDebug("DeskewImage=" + outcome.ToString());
                            }
                            break;

                        case FieldEnhancements.Despeckle:
                            if (field_settings.EnableZoneDespeckle)
                            {
                                // Only BitsPerPixel = 1 is supported, ImageErrorStatus= InternalError
                                if (image_processor.GetImageInfo().ImageBPP == 1)
                                {
                                    ImageDespeckleOptions options = CreateFieldDespeckleOptions(field_settings);
                                    outcome = image_processor.DespeckleImage(options);
                                    logger.LogDebug("DespeckleImage=" + outcome.ToString());
                                }

                                else
                                {
                                    logger.LogDebug("Skipping Despeckle - bitdepths greater than 1 not supported");
                                }
                            }
                            break;

                        case FieldEnhancements.DotMatrix:
                            // if image is noisy paper dot matrix, thicken the image to connect broken dots 
                            if (field_settings.EnableDotMatrix)
                            {
                                // A fixed dilation of 2 in both directions, independent of the
                                // thickening custom values.
                                ImageDilateOptions options = new();
                                options.Direction = DilateDirection.Both;
                                options.Amount = 2;
                                outcome = image_processor.DilateImage(options);
                                logger.LogDebug("DilateImage=" + outcome.ToString());
                            }
                            break;

                        case FieldEnhancements.DynamicThickenThin:
                            // The caller's dynamic mode selects thickening or thinning using the
                            // field's custom values. None does nothing even when this step is in
                            // the order.
                            if (dynamic_enhancement == DynamicEnhancements.Thicken)
                            {
                                outcome = DilateZoneImage(image_processor, field_settings, logger);
                                logger.LogDebug("DilateZoneImage" + outcome.ToString());
                            }

                            if (dynamic_enhancement == DynamicEnhancements.Thin)
                            {
                                outcome = ErodeZoneImage(image_processor, field_settings, logger);
                                logger.LogDebug("ErodeZoneImage" + outcome.ToString());
                            }
                            break;

                        case FieldEnhancements.Negate:
                            if (field_settings.NegateZone == NegateTypes.On)
                            {
                                outcome = image_processor.NegateImage();
                                logger.LogDebug("NegateImage=" + outcome.ToString());
                            }
                            else if (field_settings.NegateZone == NegateTypes.Automatic)
                            {
                                var image_info = image_processor.GetImageInfo();
                                // Automatic inversion is attempted only on 1-bit images below 400
                                // dpi on both axes; other images pass through unchanged.
                                if (image_info.ImageBPP == 1 && image_info.ResolutionX < 400 && image_info.ResolutionY < 400)
                                {
                                    outcome = image_processor.CorrectInverseText();
                                    logger.LogDebug("AutoNegateImage=" + outcome.ToString());
                                }

                            }
                            break;

                        case FieldEnhancements.RemoveCombs:
                            if (field_settings.EnableZoneRemoveCombs)
                            {
                                if (image_processor.GetImageInfo().ImageBPP == 1)
                                {
                                    // Configured comb sizes are scaled by the resizing applied so
                                    // far combined with the template-to-image ratio, both taken at
                                    // the moment this step runs.
                                    var final_scale = image_scale.Multiply(template_page_ratio);
                                    var options = CreateFieldCombRemovalOptions(field_settings, final_scale);
                                    outcome = image_processor.RemoveCombsFromImage(options);
                                    logger.LogDebug("RemoveCombsFromImage=" + outcome.ToString());
                                }
                                else
                                {
                                    logger.LogDebug("Skipping Remove Combs - bitdepths greater than 1 not supported");
                                }
                            }
                            break;

                        case FieldEnhancements.RemoveLines:
                            if (field_settings.EnableZoneRemoveLines)
                            {
                                if (image_processor.GetImageInfo().ImageBPP == 1)
                                {
                                    // Line removal uses the same combined scale as comb removal,
                                    // computed when this step runs.
                                    var final_scale = image_scale.Multiply(template_page_ratio);
                                    var options = CreateFieldLineRemovalOptions(field_settings, final_scale);
                                    outcome = image_processor.RemoveLinesFromImage(options);
                                    logger.LogDebug("RemoveLinesFromImage=" + outcome.ToString());
                                }
                                else
                                {
                                    logger.LogDebug("Skipping Remove Lines - bitdepths greater than 1 not supported");
                                }
                            }
                            break;

                        case FieldEnhancements.Resize:
                            // Do the resizing
                            bool image_was_resized = false;
                            SizeF resizeFactor = Size.Empty;
                            outcome = ApplyZoneImageResizing(image_processor, field_settings, logger, out image_was_resized, out resizeFactor);
                            logger.LogDebug("ApplyZoneImageResizing=" + outcome.ToString());

                            // Apply the resize factor to the image scale
                            logger.LogTrace("Calculate the new image scale based upon the current scale and resizing");
                            // resizeFactor is read only when resizing happened. It multiplies into
                            // the running image_scale, so later comb and line steps use the
                            // resized pixel sizes.
                            if (image_was_resized)
                            {
                                image_scale = new(image_scale.Width * resizeFactor.Width, image_scale.Height * resizeFactor.Height);
                            }
                            break;

                        case FieldEnhancements.Rotate:
                            // Only values greater than 0 rotate here, so a setting stored as 0 or
                            // a negative value skips the step.
                            if (field_settings.RotateZoneBy > 0)
                            {
                                var options = CreateFieldRotationOptions(field_settings);
                                outcome = image_processor.RotateImage(options);
                                logger.LogDebug("RotateImage=" + outcome.ToString());
                            }
                            break;

                        case FieldEnhancements.Shear:
                            // Shear image
                            if (field_settings.ZoneShearAngle != 0)
                            {
                                ImageShearOptions shearOptions = CreateFieldShearOptions(field_settings);
                                outcome = image_processor.ShearImage(shearOptions);
                                logger.LogDebug("ShearImage=" + outcome.ToString());
                            }
                            break;

                        case FieldEnhancements.Smooth:
                            // Smooth image
                            if (field_settings.EnableZoneSmoothing)
                            {
                                if (image_processor.GetImageInfo().ImageBPP == 1)
                                {
                                    outcome = image_processor.SmoothImage();
                                    logger.LogDebug("SmoothImage=" + outcome.ToString());
                                    if (outcome)
                                    {
                                        // A successful smooth is recorded as doubling the scale on
                                        // both axes, so size-based steps after it double their
                                        // pixel values.
                                        image_scale = new(image_scale.Width * 2, image_scale.Height * 2);
                                    }
                                }
                                else
                                {
                                    logger.LogDebug("Skipping Smooth - bitdepths greater than 1 not supported");
                                }
                            }
                            break;

                        case FieldEnhancements.Thicken:
                            if (field_settings.EnableZoneEnhancementThicker)
                            {
                                outcome = DilateZoneImage(image_processor, field_settings, logger);
                                logger.LogDebug("DilateZoneImage" + outcome.ToString());
                            }
                            break;

                        case FieldEnhancements.Thin:
                            if (field_settings.EnableZoneEnhancementThinner)
                            {
                                outcome = ErodeZoneImage(image_processor, field_settings, logger);
                                logger.LogDebug("ErodeZoneImage" + outcome.ToString());
                            }
                            break;

                        case FieldEnhancements.AdjustBrightness:
                            // Zero skips the call; any other intensity is passed to the processor
                            // unchanged.
                            if(field_settings.AdjustBrightnessIntensity != 0)
                            {
                                outcome = image_processor.AdjustBrightness(field_settings.AdjustBrightnessIntensity);
                                logger.LogDebug("AdjustZoneImageBrightness {success}", outcome);
                            }
                            break;

                        case FieldEnhancements.AdjustColourLevels:
                            if(field_settings.ColourLevelIntensity.IsSet)
                            {
                                // Colour levels apply only to images with more than 1 bit per
                                // pixel, the opposite of the bitonal-only steps.
                                if(image_processor.GetImageInfo().ImageBPP > 1)
                                {
                                    outcome = image_processor.AdjustColourLevels(field_settings.ColourLevelIntensity);
                                    logger.LogDebug("AdjustZoneImageColourLevels {success}", outcome);
                                }
                                else
                                {
                                    logger.LogDebug("Skipping Adjust Colour Levels on black and white image");
                                }
                            }
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // An exception stops the remaining enhancements, but the image is still released
                // below.
                logger.LogError("{ex}", ex);
                outcome = false;
            }


            // Whether the enhancement was successful or not we need to cleanup the memory in the ImageProcessor
            logger.LogDebug("Releasing image from ImageProcessor");
            // If processing produced a different image object, the one passed in is disposed and
            // the caller's reference is replaced. If the processor returns the same object,
            // nothing is disposed. Either way the caller's reference ends up at the released
            // image.
            var temp_image = image_processor.ReleaseImage();
            if(!ReferenceEquals(zone_image, temp_image))
            {
                zone_image?.Dispose();
                zone_image = temp_image;
            }
            
        }
        else
        {
            // On a failed load no enhancement runs, image_scale stays 1×1 and zone_image is not
            // replaced.
            logger.LogWarning("Failed to load image for enhancements");
            outcome = false;

            //Still need to dispose of the image if the ImageProcessor failed, in lieu of releasing the image.
            image_processor.DisposeImage();
        }

        return outcome;
    }
    

    /// <summary>
    /// Lists the recognition types that force binarisation when the colour conversion would not
    /// produce a bitonal image. Only SmartZone_Advanced_OCR, BarcodeCode128Concatenate and
    /// BitonalOCR return true; every other type, listed or not, returns false.
    /// </summary>
    private static bool ZoneRecognitionRequiresBinarisation(KfiFieldConfiguration field_settings)
    {
        // Some recognition settings will always require a binarised image.
        switch(field_settings.RecognitionType)
        {
            case RecognitionTypes.SmartZone_Advanced_OCR:
            case RecognitionTypes.BarcodeCode128Concatenate:
            case RecognitionTypes.BitonalOCR:
                return true;

            // These are types we're certain we won't require binarisation
            case RecognitionTypes.Barcode:
            case RecognitionTypes.SmartZone_Agg_OCR:
            case RecognitionTypes.SmartZone_Text_OCR:
                return false;

            // All other types it should be unclear if they require it or not.
            default: return false;
        }
    }
}
