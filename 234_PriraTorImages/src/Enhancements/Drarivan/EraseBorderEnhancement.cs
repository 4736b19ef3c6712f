/*
 * Paints each non-zero border strip of the page white by merging a white ImageX into
 * area-restricted regions of the processor. Top and bottom strips span the full width, while left
 * and right strips start at the top strip's lower edge and are image.Height - Borders.Vertical
 * tall. One white image per pair of sides is created, merged into each requested strip of that
 * pair, and disposed. Area mode is then cleared, and a raised bit depth is reduced back.
 */
using System;
using System.Drawing;
using Drarivan.ImagXpressSdk;
using PriraTor.Drawing;

namespace PriraTor.Images.Enhancements.Drarivan
{
    public class EraseBorderEnhancement : IProcessorEnhancement
    {
        public EraseBorderEnhancement(int border_thickness) : this(new Margins(border_thickness))
        {
        }

        public EraseBorderEnhancement(Margins borders)
        {
            Borders = borders;
        }

        public Margins Borders { get; }

        public string Name => "Erase Border";

        public bool RequiresUndo => false;

        public IEnhancementResult Enhance(ImagXpress imagxpress, Processor processor)
        {
            // Empty margins return Unchanged before any temporary image is created or area mode is
            // touched.
            if (Borders.IsEmpty)
                return new EnhancementResult(EnhancementOutcome.Unchanged, Name);

            var image = processor.Image;

            var top_border_area = new RectangleF(0, 0, image.Width, Borders.Top);
            // Example: a 1000 x 1400 image with Top 20 and Bottom 50 gives a top strip of (0, 0,
            // 1000, 20) and a bottom strip of (0, 1350, 1000, 50).
            var bottom_border_area = new RectangleF(0, image.Height - Borders.Bottom, image.Width, Borders.Bottom);
            var left_border_area = new RectangleF(0, top_border_area.Bottom, Borders.Left,
                image.Height - Borders.Vertical);
            var right_border_area = new RectangleF(image.Width - Borders.Right, top_border_area.Bottom, Borders.Right,
                image.Height - Borders.Vertical);

            // The shared white image is as tall as the thicker of the two sides (50 in the
            // example), and the same image is merged into both the top and bottom strips.
            var horizontal_merge_region_thickness = Math.Max(Borders.Top, Borders.Bottom);
            var bit_depth = image.BitsPerPixel;

            try
            {
                processor.EnableArea = true;

                if (horizontal_merge_region_thickness > 0)
                {
                    ImageX BlackBox = null;
                    try
                    {
                        BlackBox = new ImageX(imagxpress, image.Width, horizontal_merge_region_thickness,
                            bit_depth, Color.White);

                        // A side of zero thickness is skipped, so only the strips that were asked
                        // for are merged.
                        if (Borders.Top > 0)
                        {
                            processor.SetArea(top_border_area);
                            processor.Merge(ref BlackBox, MergeSize.Crop,
                                MergeStyle.Normal, false, Color.Black, 100, 0);
                        }

                        if (Borders.Bottom > 0)
                        {
                            processor.SetArea(bottom_border_area);
                            processor.Merge(ref BlackBox, MergeSize.Crop,
                                MergeStyle.Normal, false, Color.Black, 100, 0);
                        }
                    }
                    finally
                    {
                        // Disposed in finally so the temporary image is freed even if a merge
                        // throws; the null check covers a constructor that failed.
                        BlackBox?.Dispose();
                    }
                }

                var vertical_merge_region_thickness = Math.Max(Borders.Left, Borders.Right);

                if (vertical_merge_region_thickness > 0)
                {
                    ImageX BlackBox = null;
                    try
                    {
                        BlackBox = new ImageX(imagxpress, vertical_merge_region_thickness,
                            image.Height - Borders.Vertical, bit_depth, Color.White);

                        if (Borders.Left > 0)
                        {
                            processor.SetArea(left_border_area);
                            processor.Merge(ref BlackBox, MergeSize.Crop,
                                MergeStyle.Normal, false, Color.Black, 100, 0);
                        }

                        if (Borders.Right > 0)
                        {
                            processor.SetArea(right_border_area);
                            processor.Merge(ref BlackBox, MergeSize.Crop,
                                MergeStyle.Normal, false, Color.Black, 100, 0);
                        }
                    }
                    finally
                    {
                        BlackBox?.Dispose();
                    }
                }
            }
            finally
            {
                // Restores whole-image processing whether or not a merge threw, before the
                // bit-depth check below.
                processor.EnableArea = false;
            }

            // if image bit depth has changed we need to reduce it back down to bit_depth,            
            if (processor.Image.BitsPerPixel > bit_depth)
                processor.ColorDepth(bit_depth,
                    bit_depth == 8 ? PaletteType.System8Bit : PaletteType.Optimized, // system palette if 8bpp
                    DitherType.None);

            // Changed is reported whenever any margin is non-zero, even if the strips were already
            // white.
            return new EnhancementResult(EnhancementOutcome.Changed, Name);
        }
    }
}
