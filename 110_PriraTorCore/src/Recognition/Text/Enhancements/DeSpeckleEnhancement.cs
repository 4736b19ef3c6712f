/*
 * Removes speckles from an image in place, using either one whole-page pass or one pass per tile.
 * Images smaller in both dimensions than the PaperUnknown paper size get a single
 * DocumentDespeckle. Larger images are split by CalculateRegions into tiles of about
 * MAX_REGION_SIZE pixels or less, and each tile is despeckled through its own Processor limited to
 * that area. Errors are logged and not rethrown.
 */
using Drarivan.ImagXpressSdk;

using PriraTor.Core.Images;
using PriraTor.Drawing;

using Microsoft.Extensions.Logging;

using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace PriraTor.Core.Recognition.Text.Enhancements;

class DespeckleEnhancement : IImagePreProcessor
{
    /// <summary>
    /// The largest tile side, in pixels, before an image is split into regions.
    /// </summary>
    const int MAX_REGION_SIZE = 1000;

    private readonly ILogger _logger;
    private readonly short _speckleSize;

    public DespeckleEnhancement(ILogger logger, short speckle_size)
    {
        _logger = logger;
        _speckleSize = speckle_size;
    }

    public void Execute(ImagXpress imagxpress, ImageX image)
    {
        try
        {
            var image_info = image.GetImageInfo(_logger);
            var max_paper_size = StandardPaperSizes.GetSupportedPaperDetails(PaperSizes.PaperUnknown);

            // Physical size in inches decides the path: both width and height must be strictly
            // below the paper size for the whole-page pass.
            if (image_info.ImageWidthInches < (double)max_paper_size.PaperWidthInches
               && image_info.ImageHeightInches < (double)max_paper_size.PaperLengthInches)
            {
                FullPageDespeckle(imagxpress, image);
            }
            else
            {
                LeakyDespeckle(imagxpress, image);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Despeckle image failed");
        }
    }

    private void FullPageDespeckle(ImagXpress imagxpress, ImageX image)
    {
        var stopwatch = Stopwatch.StartNew();
        try
        {
            using var processor = new Processor(imagxpress, image);
            processor.DocumentDespeckle(_speckleSize, _speckleSize);
        }
        finally
        {
            stopwatch.Stop();
            _logger.LogTrace("Time taken to despeckle image was {ElapsedMs}ms", stopwatch.ElapsedMilliseconds);
        }
    }

    private void LeakyDespeckle(ImagXpress imagxpress, ImageX image)
    {
        var stopwatch = Stopwatch.StartNew();
        var regions = 0;
        try
        {
            foreach (var region in CalculateRegions(image))
            {
                regions++;
                using var processor = new Processor(imagxpress, image);
                processor.EnableArea = true;
                processor.SetArea(region);
                processor.DocumentDespeckle(_speckleSize, _speckleSize);
            }
        }
        finally
        {
            stopwatch.Stop();
            // Regions counts the tiles started, including one that failed.
            _logger.LogTrace("Time taken to despeckle image was {ElapsedMs}ms. Regions={RegionCount}", stopwatch.ElapsedMilliseconds, regions);
        }
    }

    private IEnumerable<System.Drawing.Rectangle> CalculateRegions(ImageX image)
    {
        if (image.Width < MAX_REGION_SIZE && image.Height < MAX_REGION_SIZE)
        {
            yield return new System.Drawing.Rectangle(0, 0, image.Width, image.Height);
            yield break;
        }

        // Slice counts round up, and slice sizes are then evened out; a dimension under
        // MAX_REGION_SIZE gets one slice. Example: a 2500 by 3300 image gives 3 columns of 834 and
        // 4 rows of 825, so 12 regions, and the last column's right edge is clamped from 2502 to
        // 2500.
        var horizontal_slices = (int)Math.Ceiling((double)image.Width / MAX_REGION_SIZE);
        var horizontal_slice_width = (int)Math.Ceiling((double)image.Width / horizontal_slices);

        var vertical_slices = (int)Math.Ceiling((double)image.Height / MAX_REGION_SIZE);
        var vertical_slice_height = (int)Math.Ceiling((double)image.Height / vertical_slices);

        for (var vertical_index = 0; vertical_index < vertical_slices; vertical_index++)
        {
            for (var horizontal_index = 0; horizontal_index < horizontal_slices; horizontal_index++)
            {
                var left = horizontal_index * horizontal_slice_width;
                // Every region after the first in its row or column starts _speckleSize pixels
                // earlier, so neighbouring regions overlap by that amount; the first region stays
                // at 0.
                if (horizontal_index > 0)
                {
                    left = left - _speckleSize;
                }

                var top = vertical_index * vertical_slice_height;
                if (vertical_index > 0)
                {
                    top = top - _speckleSize;
                }

                var right = Math.Min(image.Width, (horizontal_index + 1) * horizontal_slice_width);
                var bottom = Math.Min(image.Height, (vertical_index + 1) * vertical_slice_height);
                yield return System.Drawing.Rectangle.FromLTRB(left, top, right, bottom);
            }
        }
    }
}
