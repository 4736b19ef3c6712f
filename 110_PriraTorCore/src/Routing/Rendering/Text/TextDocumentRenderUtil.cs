/*
 * Builds image options for text documents rendered from a route, always in TIFF. Every save option
 * set starts from a fresh colour set, whose compression follows the route's uncompressed-pages
 * flag. Bitonal then switches to RLE, and grayscale turns on the JPEG grayscale flag.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Images.Drarivan;

namespace PriraTor.Core.Routing.Rendering.Text
{
    public static class TextDocumentRenderUtil
    {
        public static ImageDocumentRenderOptions ImageDocumentRenderOptionsFromRoute(RouteConfiguration route)
        {
            var save_options = ColourSaveOptionsFromRoute(route);

            // The document format is read from the colour options, so it is always TIFF, with
            // multipage output.
            return new ImageDocumentRenderOptions
            {
                DocumentFormat = save_options.Format,
                MultiPage = true
            };
        }

        public static ImageSaveOptions ImageSaveOptionsFromRoute(RouteConfiguration route)
        {
            return new ImageSaveOptions
            {
                BitonalSaveOptions = BitonalSaveOptionsFromRoute(route),
                GrayscaleSaveOptions = GrayscaleSaveOptionsFromRoute(route),
                ColourSaveOptions = ColourSaveOptionsFromRoute(route)
            };
        }

        public static SaveOptions BitonalSaveOptionsFromRoute(RouteConfiguration route)
        {
            var save_options = ColourSaveOptionsFromRoute(route);
            save_options.Tiff.Compression = Compression.Rle;
            return save_options;
        }

        public static SaveOptions GrayscaleSaveOptionsFromRoute(RouteConfiguration route)
        {
            var save_options = ColourSaveOptionsFromRoute(route);
            save_options.Jpeg.Grayscale = true;
            return save_options;
        }

        public static SaveOptions ColourSaveOptionsFromRoute(RouteConfiguration route)
        {
            var save_options = new SaveOptions { Format = ImageXFormat.Tiff };

            // Unlike the image utility, JPEG compression here takes no luminance or chrominance
            // values from the route.
            if (route.UseUncompressedColourPages)
            {
                save_options.Tiff.Compression = Compression.None;
            }
            else
            {
                save_options.Tiff.Compression = Compression.Jpeg;
            }

            // Each save is single-page, while the document options request multipage.
            save_options.Tiff.MultiPage = false;

            return save_options;
        }
    }
}
