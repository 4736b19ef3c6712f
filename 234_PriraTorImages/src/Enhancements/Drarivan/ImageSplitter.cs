/*
 * Cuts one page of an image file into a grid of rectangles given as row and column percentages,
 * saving each rectangle as its own single-page file. Percentages are accepted in order while their
 * running sum stays at or below 99, and the page size comes from a resolution-fixing info query.
 * Regions are laid out row by row, left to right, with the last row and column taking the
 * remaining pixels. Each region is loaded by cropping on load, named by the caller's callback, and
 * saved with options chosen from its bit depth. Any failure is logged and returns null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Drarivan.ImagXpressSdk;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using Microsoft.Extensions.Logging;

namespace PriraTor.Images.Enhancements.Drarivan
{
    public class ImageSplitter
    {
        private readonly ImagXpress _imagxpress;
        private readonly ILogger _logger;

        public ImageSplitter(ImagXpress imagxpress, ILogger logger)
        {
            _imagxpress = imagxpress;
            _logger = logger;
        }

        /// <summary>
        /// This method will split an image at a given row and column percentage.
        /// </summary>                
        public List<IFilePageReference> SplitImagePages(IFilePageReference source_file,
            Func<IFilePageReference, int, string> name_target_file,
            List<decimal> row_splits, List<decimal> column_splits, bool reverse_order,
            ImageSaveOptions image_save_options)
        {
            try
            {
                var totalHorizontal = 0m;
                var verticalPercents = new List<decimal>();

                // Example: row splits of 40, 40 and 30 keep 40 and 40 (sum 80) and skip 30,
                // because 110 > 99; a later entry that still fits would be kept. A null list
                // counts as empty.
                for (var i = 0; i < (row_splits?.Count ?? 0); i++)
                    if (totalHorizontal + row_splits[i] <= 99)
                    {
                        // Stored as fractions, so 40 becomes 0.40.
                        verticalPercents.Add(row_splits[i] / 100);
                        totalHorizontal += row_splits[i];
                    }
                    else
                    {
                        _logger.LogWarning(
                            $"The split percentage for row {i + 1} will take the total over 99% and thus will be ignored to leave room for the final row");
                    }

                var totalVertical = 0m;
                var horizontalPercents = new List<decimal>();
                
                for (var i = 0; i < (column_splits?.Count ?? 0); i++)
                    if (totalVertical + column_splits[i] <= 99)
                    {
                        horizontalPercents.Add(column_splits[i] / 100);
                        totalVertical += column_splits[i];
                    }
                    else
                    {
                        _logger.LogWarning(
                            $"The split percentage for column {i + 1} will take the total over 99% and thus will be ignored to leave room for the final column");
                    }

                // With no accepted splits, the grid is one region covering the whole page, and
                // that region is still saved as one new file.
                if ((verticalPercents.Count + 1) * (horizontalPercents.Count + 1) == 1)
                    _logger.LogWarning("No splitting is required as there is only 1 split region defined");

                //get the dimensions of the image

                ImageInfoResolutionFixer infoQuery = new ImageInfoResolutionFixerDefault(
                        new ImageInfoFromFile(_imagxpress, source_file),
                        _logger);
                var info = infoQuery.Query();

                //we will have a total of (row+1) * (column +1) regions

                var regions = new List<Rectangle>();

                // work out top coord of rectangle
                var totalHeight = 0;

                // The loop runs one past the last fraction so the final row exists. For a
                // 1000-pixel-high page with fractions 0.40 and 0.40, the heights are 400, 400 and
                // the remaining 200.
                for (var row = 0; row <= verticalPercents.Count; row++)
                {
                    int savedHeight;

                    if (row == verticalPercents.Count)
                        savedHeight = info.ImageHeight - totalHeight; // last row - take remaining image
                    else
                        savedHeight = System.Convert.ToInt32(
                            System.Math.Round(info.ImageHeight * verticalPercents[row]));


                    // The column offset restarts for every row, so every row is cut at the same x
                    // positions.
                    var totalWidth = 0;


                    for (var col = 0; col <= horizontalPercents.Count; col++)
                    {
                        //work out the width of each part i want
                        int savedWidth;

                        if (col == horizontalPercents.Count)
                            savedWidth = info.ImageWidth - totalWidth; // last col - take remaining image
                        else
                            savedWidth = System.Convert.ToInt32(
                                System.Math.Round(info.ImageWidth * horizontalPercents[col]));

                        // Regions are appended row-major: index 0 is top-left, and with two
                        // columns, index 1 is top-right.
                        regions.Add(new Rectangle(totalWidth, totalHeight, savedWidth, savedHeight));

                        totalWidth += savedWidth;
                    }

                    totalHeight += savedHeight;
                }

                // Reversal flips the whole list, so the first file named is the bottom-right
                // region; the index passed to the name callback follows the new order.
                if (reverse_order)
                    regions.Reverse();

                _logger.LogInformation($"Splitting page into {regions.Count} images");


                var files = new List<IFilePageReference>();

                for (var i = 0; i < regions.Count; i++)
                {
                    // Each region is read straight from the source page through CropRectangle
                    // instead of being cut from a loaded full image.
                    var loadOptions = new LoadOptions
                    {
                        CropRectangle = regions[i]
                    };

                    try
                    {
                        using (var img = ImageX
                                   .FromFile(_imagxpress, source_file.Path, source_file.PageNumber, loadOptions))
                        {
                            var new_file = name_target_file(source_file, i);
                            try
                            {
                                // Save options are picked per region from the bit depth of the
                                // cropped image. Multipage TIFF is switched off, so each file
                                // holds one page, recorded as page 1.
                                var saveOptions = image_save_options.SelectSaveOptions(
                                    new BitDepthForSaving(img)
                                        .Query()
                                );
                                saveOptions.Tiff.MultiPage = false;
                                img.Save(new_file, saveOptions);
                                
                                files.Add(new FilePageReference
                                {
                                    Path = new_file,
                                    PageNumber = 1
                                });
                            }
                            catch (System.Exception e1)
                            {
                                _logger.LogError("{ex}", e1);
                                _logger.LogWarning(
                                    $"Failed to save region {i + 1} from page {source_file.PageNumber} from '{source_file.Path}'");

                                // A failed save stops the loop and returns null; files already
                                // written for earlier regions stay where they were saved.
                                return null;
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        _logger.LogError("{ex}", ex);
                        _logger.LogWarning(
                            $"Failed to load region {i + 1} from page {source_file.PageNumber} from '{source_file.Path}'");
                        return null;
                    }
                }

                return files;
            }
            catch (System.Exception e)
            {
                // Errors outside the per-region handling, such as in the info query, also end in
                // null rather than a partial list.
                _logger.LogError("{ex}", e);
                return null;
            }
        }
    }
}
