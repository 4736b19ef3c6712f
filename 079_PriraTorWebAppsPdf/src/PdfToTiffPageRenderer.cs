/*
 * Renders one PDF page to a MagickImage, or encodes it as TIFF into a stream, using the lightest
 * colour mode the page needs. The page is classified by scanning its images and then its non-blank
 * text fragments. The level rises from Bitonal to Grayscale to Colour and the scan stops early
 * once it reaches Colour. Grayscale and colour rendering draw the page onto a rasterizer surface
 * at the configured resolution and wrap its raw buffer in a MagickImage. Bitonal rendering reduces
 * the grayscale result to two colours.
 */
using System.Buffers;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PriraTor.WebApps.Imaging;
using ImageMagick;
using Microsoft.Extensions.Logging;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.RenderingSurfaces;
using Size = System.Drawing.Size;

namespace PriraTor.WebApps.Pdf
{
    // Class for rendering a single page as byte array
    public class PdfToTiffPageRenderer
    {
        /// <summary>
        /// Read again by every render and classification call; its Page is checked against null
        /// only by a debug assertion.
        /// </summary>
        private readonly IPdfPageAccessor _pageAccessor;
        private readonly ILogger _logger;
        /// <summary>
        /// Used both for the rasterizer surface and as the pixels-per-inch density recorded on the
        /// image.
        /// </summary>
        private readonly Dpi _resolution;

        public PdfToTiffPageRenderer(IPdfPageAccessor pageAccessor, ILogger logger, Dpi resolution)
        {
            _pageAccessor = pageAccessor;
            _logger = logger;
            _resolution = resolution;
        }

        // Render a single page and write it to the stream
        public Size RenderPageToStream(Stream stream)
        {
            // The timer covers classification, rendering and encoding, and is logged in finally,
            // so a duration is reported even when a step throws.
            var watch = Stopwatch.StartNew();

            try
            {
                // The classification picks both the pixel format and the TIFF compression: Group4
                // for bitonal, Zip for grayscale and LZW for colour.
                var colourType = determinePageRenderColourType();
                
                switch (colourType)
                {
                    case RenderColourTypes.Bitonal:
                        // Select DitherMethod to preserve detail in images like microfilm
                        using (var image = RenderToBitonalImage())
                        {
                            image.Settings.SetDefine("quantum:polarity", "min-is-white");
                            // use the original Tiff bilevel format, rather than Fax
                            // and save a few bytes
                            image.Settings.Compression = CompressionMethod.Group4;

                            image.Write(stream, MagickFormat.Tiff);
                            // The returned size is in pixels. Magick.NET reports width and height
                            // as unsigned values, so they are cast to int.
                            return new Size((int) image.Width, (int) image.Height);
                        }
                    case RenderColourTypes.Grayscale:
                    {
                        // Grayscale with 8bit/channel
                        // Compare with GrayAlpha - this yields same sized image
                        // as color version but with only one channel.
                        using var image = RenderToGrayscaleImage();
                        // Grayscale is tagged min-is-black, unlike the other two branches, so a
                        // zero sample means black as in the rendered 8-bit gray buffer.
                        image.Settings.SetDefine("quantum:polarity", "min-is-black");
                        image.Settings.Compression = CompressionMethod.Zip;
                        image.Write(stream, MagickFormat.Tiff);
                        return new Size((int)image.Width, (int)image.Height);
                    }
                    // Reached for Colour, the only remaining enum value.
                    default:
                    {
                        // Color with 8bit/channel
                        using var image = RenderToColourImage();
                        image.Settings.SetDefine("quantum:polarity", "min-is-white");
                        image.Settings.Compression = CompressionMethod.LZW;
                        image.Write(stream, MagickFormat.Tiff);
                        return new Size((int)image.Width, (int)image.Height);
                    }
                }
            }
            finally
            {
                watch.Stop();
                if (_logger.IsEnabled(LogLevel.Trace))
                {
                    _logger.LogTrace("Render page to TIFF stream took {ElapsedMs}", watch.Elapsed);
                }
            }
        }
        
        // Render a single page to an image
        public MagickImage RenderPageToImage()
        {
            var watch = Stopwatch.StartNew();

            try
            {
                var colourType = determinePageRenderColourType();

                // The caller owns the returned image and must dispose it. An enum value outside
                // the three known ones throws.
                return colourType switch
                {
                    RenderColourTypes.Bitonal => RenderToBitonalImage(),
                    RenderColourTypes.Grayscale => RenderToGrayscaleImage(),
                    RenderColourTypes.Colour => RenderToColourImage(),
                    _ => throw new UnreachableException()
                };
            }
            finally
            {
                watch.Stop();
                if (_logger.IsEnabled(LogLevel.Trace))
                {
                    _logger.LogTrace("Render page to image took {ElapsedMs}", watch.Elapsed);
                }
            }
        }

        // Render a single page to bitonal image
        public MagickImage RenderToBitonalImage()
        {
            // Render as a grayscale image first
            var image = RenderToGrayscaleImage();
            // If conversion fails, the grayscale image is disposed before rethrowing. On success,
            // ownership passes to the caller.
            try
            {
                // then convert to a bitonal image
                image.Quantize(new QuantizeSettings()
                {
                    Colors = 2,
                    DitherMethod = DitherMethod.FloydSteinberg
                });
                // After quantizing to two colours with Floyd-Steinberg dithering, these settings
                // store the image as one bit per pixel.
                image.Depth = 1;
                image.ColorType = ColorType.Bilevel;
                return image;
            }
            catch
            {
                image.Dispose();
                throw;
            }
        }

        // Render a single page as Grayscale
        public MagickImage RenderToGrayscaleImage()
        {
            // A new renderer is created on each call, so nothing is shared between renders.
            var renderer = new PdfPageRenderer(_pageAccessor.Page);

            // The surface's Bitmap receives one byte per pixel, which matches Format Gray with
            // Depth 8 below.
            var surface = renderer.CreateRenderingSurface<PdfGray8RenderingSurface>(_resolution.Horizontal, _resolution.Vertical);
            var settings = new PdfRendererSettings(_resolution.Horizontal, _resolution.Vertical, surface);
            // Raw Gray data has no header, so width, height and depth must be given explicitly and
            // must match the size returned here. For example, a 2550 × 3300 result means a buffer
            // of 2550 × 3300 bytes.
            var size = renderer.ConvertPageToImage(settings).ToDrawingSize();
                
            var readSettings = new MagickReadSettings
            {
                Width = (uint)size.Width,
                Height = (uint)size.Height,
                Density = new Density(_resolution.Horizontal, _resolution.Vertical, DensityUnit.PixelsPerInch),
                Format = MagickFormat.Gray,
                Depth = 8,
                ColorType = ColorType.Grayscale,
                ColorSpace = ColorSpace.Gray
            };

            return new MagickImage(surface.Bitmap, readSettings);
        }

        // Render a single page to colour image
        public MagickImage RenderToColourImage()
        {
            var renderer = new PdfPageRenderer(_pageAccessor.Page);

            // The RGB surface is read as Format Rgb at depth 8, which means three bytes per pixel.
            var surface = renderer.CreateRenderingSurface<PdfRgbRenderingSurface>(_resolution.Horizontal, _resolution.Vertical);
            var settings = new PdfRendererSettings(_resolution.Horizontal, _resolution.Vertical, surface);

            var size = renderer.ConvertPageToImage(settings).ToDrawingSize();
            
            var readSettings = new MagickReadSettings
            {
                Width = (uint)size.Width,
                Height = (uint)size.Height,
                Density = new Density(_resolution.Horizontal, _resolution.Vertical, DensityUnit.PixelsPerInch),
                Format = MagickFormat.Rgb,
                Depth = 8,
                ColorType = ColorType.TrueColor,
                ColorSpace = ColorSpace.RGB
            };
            return new MagickImage(surface.Bitmap, readSettings);
        }
        
        private RenderColourTypes determinePageRenderColourType()
        {
            // Only a debug assertion: in release builds a null page reaches the extractor.
            Debug.Assert(_pageAccessor.Page != null, "_page != null");

            var extractor = new PdfContentExtractor(_pageAccessor.Page);
            var images = extractor.ExtractImages(false);

            // Starts at the lowest level, so a page with no images and no visible text is rendered
            // bitonal.
            var colorType = RenderColourTypes.Bitonal;
            foreach (PdfVisualImage image in images)
            {
                var itemColorType = determineImageRenderColourType(image);
                // The enum's numeric order makes this comparison keep the highest level seen so
                // far.
                if (itemColorType > colorType)
                    colorType = itemColorType;

                // Colour is the maximum, so no later image or text can change the result.
                if (colorType == RenderColourTypes.Colour)
                {
                    return colorType;
                }
            }

            // Text is examined only when the images alone stayed below Colour.
            var textFragments = extractor.ExtractTextFragments();
            foreach (PdfTextFragment fragment in textFragments)
            {
                // Whitespace-only fragments are skipped so their brush or pen cannot raise the
                // level.
                if (!string.IsNullOrWhiteSpace(fragment.Text))
                {
                    var itemColorType = determineTextFragmentRenderColourType(fragment);
                    if (itemColorType > colorType)
                        colorType = itemColorType;

                    if (colorType == RenderColourTypes.Colour)
                    {
                        return colorType;
                    }
                }
            }

            return colorType;
        }

        private static RenderColourTypes determineImageRenderColourType(PdfVisualImage image)
        {
            switch (image.ColorSpace)
            {
                // An image without a colour space is treated as bitonal.
                case null:
                {
                    return RenderColourTypes.Bitonal;
                }
                case PdfGrayColorSpace:
                case PdfCalGrayColorSpace:
                {
                    // Gray images decide by depth alone: 1 bit per component is bitonal, anything
                    // deeper is grayscale.
                    return image.BitsPerComponent == 1 ? RenderColourTypes.Bitonal : RenderColourTypes.Grayscale;
                }
                // Checked after the gray cases, so a 1-bit gray image never reaches this branch. A
                // single-entry palette or any other 1-bit-per-component image counts as bitonal.
                case PdfIndexedColorSpace pdfIndexedColorSpace when pdfIndexedColorSpace.ColorCount == 1:
                case var _ when image.BitsPerComponent == 1:
                {
                    return RenderColourTypes.Bitonal;
                }
                default:
                {
                    // Every other colour space is Colour, including indexed palettes with more
                    // than one entry, even if their entries are gray.
                    return RenderColourTypes.Colour;
                }
            }
        }
        
        private static RenderColourTypes determineTextFragmentRenderColourType(PdfTextFragment fragment)
        {
            // A missing brush or pen yields null, which classifies as Bitonal and so never raises
            // the level.
            var fill = determineRenderColourType(fragment.Brush?.Color);
            var stroke = determineRenderColourType(fragment.Pen?.Color);

            // Returns the higher of the fill and stroke levels.
            return stroke <= fill ? fill : stroke;
        }
        
        [SuppressMessage("Style", "IDE0010:Add missing cases", Justification = "No need to check for PdfKnownColorSpaceColor")]
        private static RenderColourTypes determineRenderColourType(PdfColor? colour)
        {
            switch (colour)
            {
                case null:
                    return RenderColourTypes.Bitonal;
                // Gray values of exactly 0 or 1 are pure black or white. Any value in between
                // falls through to Grayscale.
                case PdfGrayColor {G: 0 or 1}:
                case PdfCalGrayColor {Gray: 0 or 1}:
                    return RenderColourTypes.Bitonal;
                case PdfCalGrayColor:
                case PdfGrayColor:
                    return RenderColourTypes.Grayscale;
            }

            // Every other colour type is compared in RGB.
            var rgb = colour.ToRgbColor();

            if (rgb.Equals(PdfRgbColor.Black))
            {
                return RenderColourTypes.Bitonal;
            }
            
            if (rgb.Equals(PdfRgbColor.White))
            {
                return RenderColourTypes.Bitonal;
            }

            // Equal channels are a neutral gray, for example (128,128,128), while (255,0,0) falls
            // through to Colour.
            if (rgb.R == rgb.G && rgb.R == rgb.B)
            {
                return RenderColourTypes.Grayscale;
            }
            
            return RenderColourTypes.Colour;
        }
        
        private enum RenderColourTypes
        {
            /// <summary>
            /// The numeric values order the levels used by the comparisons above, so they must stay
            /// ascending.
            /// </summary>
            Bitonal = 0,
            Grayscale = 1,
            Colour = 2
        }
    }
}
