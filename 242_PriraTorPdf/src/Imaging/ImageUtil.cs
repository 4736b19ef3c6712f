/*
 * Provides the pixel operations behind blank-page detection on Aspose.Imaging raster images.
 * ImageIsBlank copies the source image so the caller's frame is never altered, then crops the copy
 * to a centred search area. ImageCopyIsBlank then shrinks the copy to 20%, binarises it,
 * optionally removes speckles, and compares the percentage of pure white pixels with a threshold.
 * Every step after the copy changes the image in place, so the order of these steps matters. Any
 * exception makes the result false, so a page is kept when the check cannot complete.
 */
using Aspose.Imaging;
using Aspose.Imaging.FileFormats.Tiff;
using Aspose.Imaging.ImageFilters.FilterOptions;
using Aspose.Imaging.Sources;
using PriraTor.Ocr.Logging;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Color = Aspose.Imaging.Color;
using Rectangle = Aspose.Imaging.Rectangle;
using Size = System.Drawing.Size;
using SizeF = System.Drawing.SizeF;

namespace PriraTor.Pdf.Imaging
{
    class ImageUtil
    {
        private readonly ILog _log;

        /// <summary>
        /// The static constructor runs once, before the first use of this type, so the imaging
        /// licence is set before any image operation.
        /// </summary>
        static ImageUtil()
        {
            Licensing.SetAsposeImagingLicense();
        }

        public ImageUtil(ILog log = null)
        {
            _log = log ?? LogProvider.GetCurrentClassLogger();
        }

        public void Scale(RasterImage image, SizeF new_scale)
        {
            // For example, a 1700 by 2200 image at a 0.2 scale becomes 340 by 440, with halves
            // rounded away from zero.
            Size newSize = new Size
            {
                Width = Convert.ToInt32(Math.Round(image.Width * new_scale.Width, MidpointRounding.AwayFromZero)),
                Height = Convert.ToInt32(Math.Round(image.Height * new_scale.Height, MidpointRounding.AwayFromZero)),
            };


            // A tiny image can round to zero, for example a width of 2 scaled by 0.2 gives 0; the
            // image is then left at its original size instead of being resized.
            if (newSize.Width > 0 && newSize.Height > 0)
            {
                _log.Trace(string.Format("Scaling image: NewWidth={0} NewHeight={1}", newSize.Width, newSize.Height));
                image.Resize(newSize.Width, newSize.Height, ResizeType.NearestNeighbourResample);
            }
            else
            {
                _log.Warn(string.Format("Unable to scale image, new dimensions are invalid: NewWidth={0} NewHeight={1}", newSize.Width, newSize.Height));
            }
        }

        public void Binarise(RasterImage image)
        {
            // An image that already has 1 bit per pixel is black and white, so it is left as it
            // is.
            if (image.BitsPerPixel > 1)
            {
                _log.Trace("Binarising image");
                image.BinarizeOtsu();
            }
        }

        public void Despeckle(RasterImage image)
        {
            // A median filter removes isolated dark specks that would otherwise lower the white
            // count of a nearly blank page.
            MedianFilterOptions medianFilterOptions = new MedianFilterOptions(1);
            _log.Trace(string.Format("Applying median filter: Size={0}", medianFilterOptions.Size));

            image.Filter(new Rectangle(0, 0, image.Width, image.Height), medianFilterOptions);
        }

        public long ColourCount(RasterImage image, Color colour)
        {
            _log.Trace(string.Format("Counting pixels with colour: A={0} R={1} G={2} B={3}", colour.A, colour.R, colour.G, colour.B));

            long count = 0L;
            // Pixels are loaded one row at a time, so each LoadPixels call covers only one row.
            for (int y = 0; y < image.Height; y++)
            {
                Rectangle rectangle = new
                    Rectangle(0, y, image.Width, 1);
                // Only exact matches are counted, so the alpha value must match too and near-white
                // pixels are not counted; binarising beforehand turns near-white pixels into pure
                // white.
                count += image.LoadPixels(rectangle).Count(pixel => pixel == colour);
            }

            return count;
        }

        public bool ImageCopyIsBlank(RasterImage image, SizeF search_area_percent, decimal blank_page_white_percent, bool shrink_image, bool improve_blank_coloured_page_deletion)
        {
            try
            {
                if (shrink_image)
                {
                    // Scaling to 20% reduces the number of pixels to count to 4% of the original.
                    Scale(image, new SizeF(0.2f, 0.2f));
                }
                if (image.BitsPerPixel > 1)
                {
                    Binarise(image);
                }

                if (improve_blank_coloured_page_deletion)
                {
                    Despeckle(image);
                }

                // This starts at -1, so an image with no pixels scores below any non-negative
                // threshold and counts as not blank.
                decimal whitePercentage = decimal.MinusOne;
                long totalPixelCount = Convert.ToInt64(image.Width) * Convert.ToInt64(image.Height);
                long whitePixelCount = ColourCount(image, Color.FromArgb(255, 255, 255));
                if (totalPixelCount > 0L)
                {
                    // For example, 149,500 white pixels out of 340 × 440 = 149,600 gives about
                    // 99.93%, which meets the default threshold of 99.9.
                    whitePercentage = ((decimal)whitePixelCount / (decimal)totalPixelCount) * 100;
                    _log.Debug("White percentage: {whitePercentage}", whitePercentage);
                }

                return whitePercentage >= blank_page_white_percent;
            }
            catch (Exception ex)
            {
                _log.Error(ex, ex.Message);
                return false;
            }
        }

        public static System.Drawing.Rectangle SearchAreaPercentToCropRectangle(Size image_size, SizeF search_area_percent)
        {
            // Half of the excluded percentage is cut from each side. With 1700 by 2200 pixels and
            // 97%, X = 25, Y = 33, Width = 1649 and Height = 2134, with fractions truncated by the
            // int casts.
            return new System.Drawing.Rectangle
            {
                X = (int)((float)image_size.Width * ((100f - search_area_percent.Width) / 200f)),
                Y = (int)((float)image_size.Height * ((100f - search_area_percent.Height) / 200f)),
                Width = (int)((float)image_size.Width * (search_area_percent.Width / 100f)),
                Height = (int)((float)image_size.Height * (search_area_percent.Height / 100f))
            };
        }

        /// <summary>
        /// Based on code posted on
        /// http://stackoverflow.com/questions/7260700/getting-a-copy-of-live-aspose-image
        /// </summary>
        private static RasterImage CopyImage(RasterImage source)
        {
            Rectangle rectangle = new Rectangle(0, 0, source.Width, source.Height);
            ImageOptionsBase imageOptionsBase;

            // A TIFF frame supplies its own frame options. Any other image uses the options it was
            // loaded with.
            if (source is TiffFrame)
            {
                imageOptionsBase = (source as TiffFrame).FrameOptions;
            }
            else
            {
                imageOptionsBase = source.GetOriginalOptions();
            }

            // Giving the new image an in-memory source means creating it does not depend on the
            // source image's stream.
            imageOptionsBase.Source = new StreamSource(new MemoryStream());

            RasterImage sourceCopy = (RasterImage)Aspose.Imaging.Image.Create(imageOptionsBase, rectangle.Width, rectangle.Height);

            Color[] sourceColours = source.LoadPixels(rectangle);

            // Only pixels are copied, so later cropping and scaling change the copy and leave the
            // source frame alone.
            sourceCopy.SavePixels(rectangle, sourceColours);

            return sourceCopy;
        }

        public bool ImageIsBlank(RasterImage source_image, SizeF search_area_percent, decimal blank_page_white_percent, bool improve_blank_coloured_page_deletion)
        {
            try
            {
                using (RasterImage imageCopy = CopyImage(source_image))
                {
                    // If the search area is less than 100% only process part of the image
                    if ((search_area_percent.Width < 100f) || (search_area_percent.Height < 100f))
                    {
                        try
                        {
                            System.Drawing.Rectangle cropRectangle = SearchAreaPercentToCropRectangle(new Size(imageCopy.Width, imageCopy.Height), search_area_percent);
                            // If cropping fails, the error is logged and the whole uncropped copy
                            // is checked instead.
                            imageCopy.Crop(ConvertToAsposeRectangle(cropRectangle));
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex, ex.Message);
                        }
                    }

                    // Shrinking is always requested here, so detection always runs on a 20% image.
                    return ImageCopyIsBlank(imageCopy, search_area_percent, blank_page_white_percent, true, improve_blank_coloured_page_deletion);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, ex.Message);
                return false;
            }
        }

        private static Aspose.Imaging.Rectangle ConvertToAsposeRectangle(System.Drawing.Rectangle rectangle)
        {
            return new Aspose.Imaging.Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }
    }
}
