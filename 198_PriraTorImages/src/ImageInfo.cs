/*
 * Holds an image's pixel size, bits per pixel and resolution, and derives inch sizes, a rounded
 * Dpi and colour classes from them.
 */
using System;
using System.Drawing;
using PriraTor.Drawing;

namespace PriraTor.Images
{
    public class ImageInfo
    {
        public int ImageWidth { get; set; }

        public int ImageHeight { get; set; }

        /// <summary>
        /// Example: 1700 pixels at 200 dpi gives 8.5 inches. A zero resolution gives infinity, or
        /// NaN when the width is also zero.
        /// </summary>
        public double ImageWidthInches => Convert.ToDouble(ImageWidth) / ResolutionX;


        public double ImageHeightInches => Convert.ToDouble(ImageHeight) / ResolutionY;


        public int ImageBPP { get; set; }


        public double ResolutionX { get; set; }

        public double ResolutionY { get; set; }


        public SizeF ResolutionInches()
        {
            return new SizeF(Convert.ToSingle(ResolutionX), Convert.ToSingle(ResolutionY));
        }

        /// <summary>
        /// Rounding is away from zero, so a resolution of 199.5 becomes 200.
        /// </summary>
        public Dpi Dpi => new Dpi
            { Horizontal = Convert.ToInt32(Math.Round(ResolutionX, MidpointRounding.AwayFromZero)), Vertical = Convert.ToInt32(Math.Round(ResolutionY, MidpointRounding.AwayFromZero)) };

        public bool IsEmpty => ImageWidth == 0 && ImageHeight == 0 && ResolutionX == 0.0 && ResolutionY == 0.0;


        public bool IsBitonal => ImageBPP == 1;


        /// <summary>
        /// Zero bits per pixel counts as colour, as do depths above 8.
        /// </summary>
        public bool IsColour => ImageBPP > 8 || ImageBPP == 0;


        /// <summary>
        /// Every member is a value type, so the copy shares nothing with the original.
        /// </summary>
        public ImageInfo Clone()
        {
            return (ImageInfo)MemberwiseClone();
        }
    }
}
