/*
 * Finds which horizontal segments of a 1-bit line image carry dark marks and returns those segment
 * indexes. DetectLineMarks can first narrow the search to the line's own horizontal extent, which
 * it finds by removing lines from a copy and locating the columns that changed, and then crops a
 * copy to that range. DetectLineMarksOnImageX splits the image into LineSegments equal strips and
 * into fixed-width blocks. It measures how much black each block holds and where its densest
 * sub-cell lies, then maps qualifying blocks, or averaged runs of adjacent ones, to the strip
 * containing that point. The internal properties must be set before detection, since the detection
 * steps read them.
 */
using Drarivan.ImagXpressSdk;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using PriraTor.Core.Imaging;
using PriraTor.Core.Common;
using PriraTor.Drawing.Extensions;

namespace PriraTor.Core.Recognition
{
    class LineMarkRecognition
    {
        readonly ILogger _logger;

        /// <summary>
        /// One equal-width vertical strip of the image; Index runs from 0 to LineSegments - 1, and
        /// results are reported as these indexes.
        /// </summary>
        readonly struct LineSegment
        {
            public required int Index { get; init; }
            public required RectangleF Area { get; init; }
        }

        /// <summary>
        /// One fixed-width column of pixels with its measured fill; Index is 1-based, and Centre is
        /// the centre of its densest sub-cell rather than of Area.
        /// </summary>
        readonly struct LineBlock
        {
            public required int Index { get; init; }
            public required Rectangle Area { get; init; }
            public required Point Centre { get; init; }
            public required decimal FillPercent { get; init; }
        }

        public LineMarkRecognition(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Number of equal strips to report positions in; also the upper cap applied after
        /// rounding.
        /// </summary>
        internal int LineSegments { get; set; }
        /// <summary>
        /// Width of each measurement block as a percentage of image width, e.g. 10 on a 200-pixel
        /// image gives 20-pixel blocks.
        /// </summary>
        internal decimal BlockLengthPercent { get; set; }
        /// <summary>
        /// Blocks below this fill percentage are dropped before any grouping.
        /// </summary>
        internal decimal MinimumFillPercent { get; set; }
        /// <summary>
        /// Upper limit on the averaged fill of a block group; 0 disables the check.
        /// </summary>
        internal decimal MaximumFillPercent { get; set; }
        /// <summary>
        /// When above 0, matched indexes snap to the nearest multiple of this value.
        /// </summary>
        internal int RoundingAmount { get; set; }
        /// <summary>
        /// Enables cropping to the detected line extent before searching.
        /// </summary>
        internal bool DetectEndPoints { get; set; }

        internal int[] DetectLineMarks(ImageProcessor_Class processor, ImageX source_image)
        {
            var success = false;
            var destroy_image = false;
            var image_to_search = source_image;
            var search_zone = Rectangle.Empty;

            try
            {
                // Without endpoint detection success stays false, so the whole source image is
                // searched.
                if(DetectEndPoints)
                {
                    var x1 = -1;
                    var x2 = -1;

                    _logger.LogInformation($"Detecting line endpoints between {0}-{source_image.Width}");

                    success = DetectHorizontalEndPointsOnImageX(processor, source_image, out x1, out x2);

                    // The crop keeps the full height and only the columns between the line's
                    // detected left and right ends, so strips are measured along the line rather
                    // than across the whole image.
                    search_zone = Rectangle.FromLTRB(x1 , 0, x2, source_image.Height);
                }
        
                if(success)
                {
                    _logger.LogInformation($"Cropping image to rect: {search_zone}");

                    // Cropping works on a copy so the caller's image is left unchanged; the flag
                    // marks the copy as owned by this method.
                    image_to_search = source_image.Copy();
                    destroy_image = true;

                    processor.LoadImage(image_to_search);

                    processor.CropImage(search_zone);

                    // The image is passed by ref, so the finally block disposes whatever
                    // image_to_search refers to after the transfer.
                    processor.TransferTo(ref image_to_search);
                }
                else
                {
                    image_to_search = source_image;
                    destroy_image = false;
                }

                return DetectLineMarksOnImageX(image_to_search);
            }
            finally
            {
                // When no copy was made, the caller's image is left for the caller to dispose.
                if(destroy_image) image_to_search?.Dispose();
            }
        }

        internal int[] DetectLineMarksOnImageX(ImageX source_image)
        {
   		    // Only 1-bit images are accepted; the pixel tests below compare against pure black.
   		    if (source_image.BitsPerPixel > 1) throw new Exception("Image bit depth not supported");
		
            var matched_segment_indexes = new List<int>();

            using var image = source_image.ToBitmap(false);
            var segments = SplitLineIntoHorizontalSegments(image, LineSegments);
            var blocks = DetectHorizontalLineBlocks(image, BlockLengthPercent);
	
		    // Filtering happens before grouping, so a block under the minimum breaks a run of
		    // adjacent blocks.
		    var blocks_to_process = blocks.Where(i => i.FillPercent >= MinimumFillPercent).ToArray();

            var j = 0;
            // When strip and block counts differ, consecutive blocks are merged and their centres
            // averaged; with equal counts each block is handled on its own. The comparison uses
            // all blocks, not only the filtered ones.
            var use_block_position = segments.Length != blocks.Length;

		    //adjacent blocks to average
		    while (j < blocks_to_process.Length)
		    {
                var block = blocks_to_process[j];
                var adjacent_blocks = new List<LineBlock>() { block };

                j++;

                //Only if we need to center out calculation on the line
                if (use_block_position)
                {
                    // Walks forward while each block's Index is exactly one more than the one
                    // before; e.g. filtered indexes 3,4,5,9 form the groups {3,4,5} and {9}, and j
                    // advances past every merged block so none is processed twice.
                    var k = j;
                    var continue_adjacent_blocks = true;

                    //Add any adjacent blocks to the block list
                    while (k < blocks_to_process.Length & continue_adjacent_blocks)
                    {
                        continue_adjacent_blocks = false;

                        var previous_block = blocks_to_process[k - 1];
                        block = blocks_to_process[k];

                        //Check to see if the next span position is adjacent
                        if (block.Index == previous_block.Index + 1)
                        {
                            adjacent_blocks.Add(block);
                            continue_adjacent_blocks = true;

                            //We will be skipping these block spans when we move on
                            j++;
                        }

                        k++;
                    }
                }

                //Create an average of any adjacent blocks
                var block_indexes = string.Join(",", adjacent_blocks.Select(block => block.Index).ToArray());
                var centers = adjacent_blocks.Select(block => block.Centre).ToArray();
                // The group's point is the average of the member centres, and its fill is the
                // plain mean of the member fill percentages.
                var average_centre = Point_Code.AveragePoints(centers, _logger);
   			    var average_fill_perc = adjacent_blocks.Average(block => block.FillPercent);

                _logger.LogInformation($"Processing block(s) {block_indexes}: AverageFill={average_fill_perc:0.00}% AverageCentre={average_centre}");
                
                // A zero maximum means no upper limit; otherwise groups denser than the maximum
                // are logged and skipped.
                if (MaximumFillPercent == 0 || average_fill_perc <= MaximumFillPercent)
                {
                    // The strip whose area contains the averaged centre supplies the index.
                    var matched_segment = segments.First(segment => segment.Area.Contains(average_centre)).Index;
    
      			    if (RoundingAmount > 0)
			        {
				        // Example: with RoundingAmount 5, index 7 gives 7/5 = 1.4, rounded to 1,
				        // so 5; index 13 gives 2.6, rounded to 3, so 15, then capped at
				        // LineSegments - 1. Math.Round rounds midpoints to even, so 2.5 becomes 2.
				        matched_segment = Math.Min((int)(Math.Round(matched_segment / (double)RoundingAmount) * RoundingAmount), (LineSegments - 1));
			        }
    
      			    _logger.LogInformation($"Block(s) matched to segment at index {matched_segment}");
    
      			    matched_segment_indexes.Add(matched_segment);
                }
                else
                {
      			    _logger.LogInformation("Block(s) exceed maximum fill: Indexes=" + block_indexes);
    			}
		    }
	
            // Several groups can land on the same strip, especially after rounding; duplicates are
            // dropped and the first-seen order is kept.
            return matched_segment_indexes.Distinct().ToArray();
        }

        static LineSegment[] SplitLineIntoHorizontalSegments(Bitmap bitmap, int count)
        {
            var segments = new List<LineSegment>();
            
            // Float widths keep the strips contiguous: each starts at the previous Right, so 100
            // pixels in 3 strips gives edges at 0, 33.33, 66.67 and 100 with no rounding gaps.
            var segment_width = bitmap.Width / (float)count;
            var segment_position = 0f;
            
            while (segments.Count < count)
            {
                var line_segment = new LineSegment
                {
                    Index = segments.Count,
                    Area = new RectangleF(segment_position, 0, segment_width, bitmap.Height)
                };
                
                segments.Add(line_segment);
                
                segment_position = line_segment.Area.Right;
            }
            
            return segments.ToArray();
        }

        LineBlock[] DetectHorizontalLineBlocks(Bitmap bitmap, decimal length_percent)
        {
            var blocks = new List<LineBlock>();
            
            // Fractional block widths are spread by carrying the remainder: for width 103 at 10%,
            // spans is 10.3, so blocks are 10 pixels wide and any block that pushes the carried
            // 0.3s past 1 gets 11, e.g. the fourth, where the fraction reaches 1.2.
            var spans = bitmap.Width * (length_percent / 100m);
            var width_left = bitmap.Width;
            
            var start_x = 0;
            var count = 0;
            
            var baseSpan = (int)Math.Floor(spans);
            var fractionSpan = spans - baseSpan;
            var fraction = 0m;
            
            while (start_x < bitmap.Width)
            {
                var address_width = baseSpan;
                
                fraction += fractionSpan;
                
                if (fraction >= 1)
                {
                    address_width += 1;
                    fraction -= 1;
                }
                
                // The last block is clipped to the width left so it never runs past the image
                // edge.
                var block_area = new Rectangle(start_x, 0, Math.Min(address_width, width_left), bitmap.Height);
    
                // Blocks get 1-based indexes, black is the fill colour and percentages are rounded
                // to 2 decimals.
                var block = DetectBlock(bitmap, count + 1, block_area, Color.Black, 2);
    
                blocks.Add(block);
                
                _logger.LogDebug($"Block #{count}: Fill={block.FillPercent:0.00}% Centre={block.Centre}");
                
                start_x = block_area.Right;
                width_left -= block_area.Width;
                
                count++;
            }
            
            return blocks.ToArray();
        }

        static LineBlock DetectBlock(Bitmap bitmap, int block_index, Rectangle block_area, Color fill_colour, int decimal_places)
        {
            return new LineBlock
            {
                Area = block_area,
                Centre = GetBlockCentrePoint(bitmap, block_area, 4, 4, fill_colour, decimal_places),
                FillPercent = GetFillPercent(bitmap, block_area, fill_colour, decimal_places),
                Index = block_index
            };
        }

        static Point GetBlockCentrePoint(Bitmap bitmap, Rectangle block_area, int columns, int rows, Color fill_colour, int decimal_places)
        {
            // The block's own centre is kept when the block is too small for a 4 by 4 grid, that
            // is, under 4 pixels in either direction.
            var centre_point = block_area.Center();
            // Integer division can leave up to columns-1 pixels at the right and rows-1 at the
            // bottom outside every sub-cell; those pixels do not affect the centre.
            var subblock_size = new Size(block_area.Width / columns, block_area.Height / rows);
            
            if(subblock_size.Width > 0 && subblock_size.Height > 0)
            {
                var subblocks = new Rectangle[columns, rows];
                var subblocks_fill_percent = new decimal[columns, rows];
                
                var highest_percent = 0m;
                var highest_percent_rect = Rectangle.Empty;
                
                for (var i = 0; i < columns; i ++)
                {
                    for (var j = 0; j < rows; j ++)
                    {
                        subblocks[i, j] = new Rectangle(new Point(block_area.Left + (i * subblock_size.Width), block_area.Top + (j * subblock_size.Height)), subblock_size);
                        subblocks_fill_percent[i, j] = GetFillPercent(bitmap, subblocks[i, j], fill_colour, decimal_places);
                        
                        // Strict greater-than keeps the first cell on ties, scanning column by
                        // column from the top-left.
                        if(subblocks_fill_percent[i, j] > highest_percent)
                        {
                            highest_percent = subblocks_fill_percent[i, j];
                            highest_percent_rect = subblocks[i, j];
                        }
                    }
                }
                
                // With no black in any cell the top-left cell is used, so an empty block's centre
                // is that cell's centre rather than the block centre.
                if(highest_percent_rect.IsEmpty) highest_percent_rect = subblocks.Cast<Rectangle>().First();
                
                centre_point = highest_percent_rect.Center();
            }
            
            return centre_point;
        }

        static decimal GetFillPercent(Bitmap bitmap, Rectangle area, Color fill_colour, int decimal_places)
        {
            var percent = 0m;
            // An empty area returns 0 through the total_count guard instead of dividing by zero.
            var total_count = area.Width * area.Height;
            var fill_count = 0;
    
            for(var x = area.Left; x < area.Right; x ++)
            {
                for(var y = area.Top; y < area.Bottom; y ++)
                {
                    // Alpha is ignored, so only the RGB values decide a match.
                    if(RgbEqual(bitmap.GetPixel(x, y), fill_colour)) fill_count++;
                }
            }
    
            if(total_count > 0 && fill_count > 0)
            {
                // Example: 50 black pixels out of 200 gives 25.00 at 2 decimal places.
                percent = (decimal)fill_count / (decimal)total_count * 100;
                percent = Math.Round(percent, decimal_places);
            }
            
            return percent;
        }

        static bool RgbEqual(Color colour1, Color colour2)
        {
            return colour1.R == colour2.R && colour1.G == colour2.G && colour1.B == colour2.B;
        }

        /// <summary>
        /// Finds the line's horizontal extent by letting the line-removal step erase it on a copy
        /// and recording the leftmost and rightmost columns where any pixel then differs from the
        /// original.
        /// </summary>
        bool DetectHorizontalEndPointsOnImageX(ImageProcessor_Class processor, ImageX source_image, out int x1, out int x2)
        {
            var success = false;
            x1 = -1;
            x2 = -1;
            ImageX image = null;

            try
            {
                image = source_image.Copy();
                processor.LoadImage(image);

                // These settings are applied to the copy only, and the source image is not
                // modified here.
                var remove_line_options = new PriraTor.Images.Enhancements.ImageLineRemovalOptions();
		        remove_line_options.CharacterRepairSize = 10;
		        remove_line_options.MaximumThickness = 20;
		        remove_line_options.MinimumAspectRatio = 1;
		        remove_line_options.MinimumHorizontalLength = 10;
		        remove_line_options.MinimumVerticalLength = 10;
		        remove_line_options.MaximumGap = 1;
                
                if(processor.RemoveLinesFromImage(remove_line_options))
                {
                    processor.TransferTo(ref image);
                    
                    using(var bitmap_lineless = image.ToBitmap(true))
                    {
                        using(var bitmap = source_image.ToBitmap(false))
                        {
                            //Find Differences
                            for(var x = 0; x < bitmap_lineless.Width; x ++)
                            {
                                for(var y = 0; y < bitmap_lineless.Height; y ++)
                                {
                                    var b = bitmap_lineless.GetPixel(x, y);
                                    var a = bitmap.GetPixel(x, y);
                                    
                                    if(!RgbEqual(b, a)) 
                                    {
                                        // x1 and x2 track the smallest and largest differing
                                        // column across the whole image.
                                        if(x1 == -1 || x < x1) x1 = x;
                                        if(x2 == -1 || x > x2) x2 = x;
                                    }
                                }
                            }
                        }
                    }
                    
                    // Success needs two distinct differing columns; a single changed column or no
                    // change leaves the caller searching the uncropped image.
                    success = (x1 > -1 && x2 > -1 && x1 != x2);
                }
            }
            catch(Exception ex)
            {
                // Any exception is logged and reported as false, so detection falls back to the
                // whole image.
                _logger.LogError("{ex}", ex);
                success = false;
            }
            finally
            {
                // The copy, or whatever TransferTo left in its place, is disposed on every path.
                image?.Dispose();
            }
            
            return success;
        }
    }
}
