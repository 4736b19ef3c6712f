/*
 * Translates a route's output settings into image rendering and save options for the Drarivan
 * imaging library. The bitonal and grayscale builders start from the colour builder, which makes a
 * fresh SaveOptions on each call, so the three sets in an ImageSaveOptions are separate objects
 * that can be adjusted independently. Resolution limits come from the route's output density.
 * Output file types map to library formats, and any type without a mapping throws.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Images.Drarivan;
using Microsoft.Extensions.Logging;
using System;

namespace PriraTor.Core.Routing.Rendering.Images
{
    public static class ImageDocumentRenderUtil
    {
        public static RenderImageToImageOptions RenderImageToImageOptionsFromRoute(RouteConfiguration route)
        {
            // Minimum and maximum limits use the same route densities, so the allowed range is a
            // single value; a route at 300 by 300 gives both limits 300 by 300.
            return new RenderImageToImageOptions
            {
                ResolutionMinimumLimit = new Drawing.Dpi
                {
                    Horizontal = route.OutputDensityH,
                    Vertical = route.OutputDensityV,
                },
                ResolutionMaximumLimit = new Drawing.Dpi
                {
                    Horizontal = route.OutputDensityH,
                    Vertical = route.OutputDensityV,
                }
            };
        }

        /// <summary>
        /// The format comes from the mapping below, so an unmapped file type throws here too;
        /// multipage output is always requested.
        /// </summary>
        public static ImageDocumentRenderOptions ImageDocumentRenderOptions(OutputFileTypes output_file_type)
        {
            return new ImageDocumentRenderOptions
            {
                DocumentFormat = ImageXFormatFromOutputFileType(output_file_type),
                MultiPage = true
            };
        }

        public static RenderPdfToImageOptions RenderPdfToImageOptionsFromRoute(RouteConfiguration route)
        {
            // Colour type is left to auto-detection, and resolution is pinned to the route density
            // as for image input.
            return new RenderPdfToImageOptions
            {
                ColourType = Core.Pdf.PdfImportColourTypes.AutoDetect,
                ResolutionMinimumLimit = new Drawing.Dpi
                {
                    Horizontal = route.OutputDensityH,
                    Vertical = route.OutputDensityV,
                },
                ResolutionMaximumLimit = new Drawing.Dpi
                {
                    Horizontal = route.OutputDensityH,
                    Vertical = route.OutputDensityV
                }
            };
        }

        /// <summary>
        /// Defaults to TIFF, and all three colour depth sets are built with the same format.
        /// </summary>
        public static ImageSaveOptions ImageSaveOptionsFromRoute(RouteConfiguration route, Drarivan.ImagXpressSdk.ImageXFormat format = Drarivan.ImagXpressSdk.ImageXFormat.Tiff)
        {
            return new ImageSaveOptions
            {
                BitonalSaveOptions = BitonalSaveOptionsFromRoute(route, format),
                GrayscaleSaveOptions = GrayscaleSaveOptionsFromRoute(route, format),
                ColourSaveOptions = ColourSaveOptionsFromRoute(route, format)
            };
        }

        public static Drarivan.ImagXpressSdk.SaveOptions BitonalSaveOptionsFromRoute(RouteConfiguration route, Drarivan.ImagXpressSdk.ImageXFormat format)
        {
            // Starts from the colour options and, for TIFF only, swaps compression to RLE; other
            // formats keep the colour settings unchanged.
            var save_options = ColourSaveOptionsFromRoute(route, format);
            if (save_options.Format is Drarivan.ImagXpressSdk.ImageXFormat.Tiff)
            {
                save_options.Tiff.Compression = Drarivan.ImagXpressSdk.Compression.Rle;
            }
            return save_options;
        }

        public static Drarivan.ImagXpressSdk.SaveOptions GrayscaleSaveOptionsFromRoute(RouteConfiguration route, Drarivan.ImagXpressSdk.ImageXFormat format)
        {
            var save_options = ColourSaveOptionsFromRoute(route, format);
            // Both TIFF and JPEG set the grayscale flag on the JPEG sub-options, reversing the
            // false set by the colour builder; other formats pass through as built.
            switch (save_options.Format)
            {
                case Drarivan.ImagXpressSdk.ImageXFormat.Tiff:
                    save_options.Jpeg.Grayscale = true;
                    break;
                case Drarivan.ImagXpressSdk.ImageXFormat.Jpeg:
                    save_options.Jpeg.Grayscale = true;
                    break;
            }
            return save_options;
        }

        public static Drarivan.ImagXpressSdk.SaveOptions ColourSaveOptionsFromRoute(RouteConfiguration route, Drarivan.ImagXpressSdk.ImageXFormat format)
        {
            var save_options = new Drarivan.ImagXpressSdk.SaveOptions { Format = format };
            switch (format)
            {
                case Drarivan.ImagXpressSdk.ImageXFormat.Tiff:
                    // Uncompressed TIFF leaves the JPEG sub-options untouched; only the compressed
                    // branch copies the route's luminance and chrominance.
                    if (route.UseUncompressedColourPages)
                    {
                        save_options.Tiff.Compression = Drarivan.ImagXpressSdk.Compression.None;
                    }
                    else
                    {
                        save_options.Tiff.Compression = Drarivan.ImagXpressSdk.Compression.Jpeg;
                        save_options.Jpeg.Luminance = route.JpegLuminance;
                        save_options.Jpeg.Chrominance = route.JpegChrominance;
                        save_options.Jpeg.Grayscale = false;
                    }
                    // Each TIFF save is single-page, whereas ImageDocumentRenderOptions asks for
                    // multipage documents.
                    save_options.Tiff.MultiPage = false;
                    break;
                case Drarivan.ImagXpressSdk.ImageXFormat.Jpeg:
                    // JPEG output uses fixed luminance 24 and chrominance 30 with 4:4:0
                    // subsampling; the route's JPEG values apply only to JPEG-compressed TIFF.
                    save_options.Jpeg.Luminance = 24;
                    save_options.Jpeg.Chrominance = 30;
                    save_options.Jpeg.SubSampling = Drarivan.ImagXpressSdk.SubSampling.FourFourZero;
                    save_options.Jpeg.Grayscale = false;
                    break;
                // JPEG 2000 only sets the container type; GIF, BMP, PNG and any other format get a
                // SaveOptions with just the format set.
                case Drarivan.ImagXpressSdk.ImageXFormat.Jpeg2000:
                    save_options.Jp2.Type = Drarivan.ImagXpressSdk.Jp2Type.Jp2;
                    break;
            }
            return save_options;
        }

        public static Drarivan.ImagXpressSdk.ImageXFormat ImageXFormatFromOutputFileType(OutputFileTypes file_type)
        {
            switch (file_type)
            {
                case OutputFileTypes.Tif:
                    return Drarivan.ImagXpressSdk.ImageXFormat.Tiff;
                case OutputFileTypes.Jpg:
                    return Drarivan.ImagXpressSdk.ImageXFormat.Jpeg;
                case OutputFileTypes.Gif:
                    return Drarivan.ImagXpressSdk.ImageXFormat.Gif;
                case OutputFileTypes.Bmp:
                    return Drarivan.ImagXpressSdk.ImageXFormat.Bitmap;
                case OutputFileTypes.Png:
                    return Drarivan.ImagXpressSdk.ImageXFormat.Png;
                case OutputFileTypes.Jp2:
                    return Drarivan.ImagXpressSdk.ImageXFormat.Jpeg2000;
                default:
                    // The message includes both the enum name and its numeric value, which also
                    // covers values with no named member.
                    throw new ArgumentException($"Extension of '{file_type}' ({(int)file_type}) has no supported {nameof(Drarivan.ImagXpressSdk.ImageXFormat)} mapping");
            }
        }
    }
}
