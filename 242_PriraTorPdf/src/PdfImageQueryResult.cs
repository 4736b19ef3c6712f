/*
 * Immutable pixel measurements of one image and of its parent page. The constructor sets every
 * value once, and the areas and the share of the page that the image covers are computed from them
 * on each read.
 */
using System;
using PriraTor.Drawing;

namespace PriraTor.Pdf
{
    public class PdfImageQueryResult
    {
        public PdfImageQueryResult(
            long image_width_in_pixels,
            long image_height_in_pixels,
            Dpi dpi,
            PdfColourTypes colour_type,
            long parent_page_width_in_pixels,
            long parent_page_height_in_pixels)
        {
            ImageWidthInPixels = image_width_in_pixels;
            ImageHeightInPixels = image_height_in_pixels;
            Dpi = dpi;
            ColourType = colour_type;
            ParentPageWidthInPixels = parent_page_width_in_pixels;
            ParentPageHeightInPixels = parent_page_height_in_pixels;
        }

        public long ImageWidthInPixels { get; }
        public long ImageHeightInPixels { get; }
        public Dpi Dpi { get; }
        public PdfColourTypes ColourType { get; }
        public long ParentPageWidthInPixels { get; }
        public long ParentPageHeightInPixels { get; }

        public long ImageAreaInPixels => ImageWidthInPixels * ImageHeightInPixels;
        public long PageAreaInPixels => ParentPageWidthInPixels * ParentPageHeightInPixels;
        /// <summary>
        /// This is a fraction, not a percentage: a 100 by 200 image on a 1000 by 1000 page gives
        /// 20000 / 1000000 = 0.02. Both areas become doubles before dividing, so a zero page area
        /// gives infinity or NaN instead of throwing.
        /// </summary>
        public double PercentOfPageArea => Convert.ToDouble(ImageAreaInPixels) / Convert.ToDouble(PageAreaInPixels);
    }
}
