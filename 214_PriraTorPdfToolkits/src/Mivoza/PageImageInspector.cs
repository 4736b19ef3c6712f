/*
 * Reports the images on one library page. The image list is extracted once, on first use of Count
 * or QueryImage, and each queried image is turned into its size, resolution and a colour class.
 */
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;

namespace PriraTor.Pdf.Toolkits.Mivoza;

internal class PageImageInspector : IPageImageInspector
{
    private readonly global::Mivoza.Pdf.PdfPage _page;

    private PdfVisualImageCollection? _images;

    public PageImageInspector(global::Mivoza.Pdf.PdfPage page)
    {
        _page = page;
    }

    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(_images))]
    private void EnsureLoaded()
    {
        if (_images == null)
        {
            PdfContentExtractor extractor = new(_page);
            _images = extractor.ExtractImages(false);
        }
    }

    public int Count
    {
        get
        {
            EnsureLoaded();
            return _images.Count;
        }
    }

    public ImageInfo QueryImage(int image_index)
    {
        EnsureLoaded();

        // Indexes outside 0 to Count - 1 throw ArgumentOutOfRangeException rather than reaching
        // the library collection.
        if (image_index >= 0 && image_index < Count)
        {
            return ConvertPdfImage(_images[image_index]);
        }

        throw new ArgumentOutOfRangeException(nameof(image_index));
    }

    private static ImageInfo ConvertPdfImage(PdfVisualImage image)
    {
        return new ImageInfo
        {
            Width = image.Width,
            Height = image.Height,
            ResolutionX = image.DpiX,
            ResolutionY = image.DpiY,
            ColourType = DetermineColourType(image)
        };
    }

    private static PdfColourTypes DetermineColourType(PdfVisualImage image)
    {
        // One bit per component with no colour space, or with a single component, counts as
        // bitonal. Otherwise RGB and CMYK spaces count as colour. Every other case, including
        // one-bit images with more components, falls back to grayscale.
        if (image.BitsPerComponent == 1)
        {
            if (image.ColorSpace == null || image.ColorSpace.ColorComponentCount == 1)
            {
                return PdfColourTypes.Bitonal;
            }
        }

        return image.ColorSpace != null && image.ColorSpace.Type is PdfColorSpaceType.DeviceRGB or PdfColorSpaceType.DeviceCMYK
            ? PdfColourTypes.Colour
            : PdfColourTypes.Grayscale;
    }
}
