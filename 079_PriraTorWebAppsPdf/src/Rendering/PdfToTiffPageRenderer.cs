/*
 * Rasterises one page of an Aspose PDF document into a TIFF image written to a caller-supplied
 * stream. Before rendering, it checks the page background, the colours of visible text and the
 * encoding of placed images. If all of these are black, white, transparent or already
 * CCITT-encoded, it renders at 1 bit per pixel with CCITT G4 compression; otherwise it uses the
 * default colour depth with LZW. The document and page are fixed at construction, and each render
 * logs its duration.
 */
using System.Diagnostics;
using Aspose.Pdf;
using Aspose.Pdf.Devices;
using Aspose.Pdf.Text;
using Microsoft.Extensions.Logging;
using Color = Aspose.Pdf.Color;

namespace PriraTor.WebApps.Pdf.Rendering;

public class PdfToTiffPageRenderer
{
    private readonly Document _document;
    private readonly Page _page;
    private readonly ILogger _logger;

    public PdfToTiffPageRenderer(Document document, Page page, ILogger logger)
    {
        _document = document;
        _page = page;
        _logger = logger;
    }
    
    public void RenderPageToStream(System.Drawing.Size resolution, Stream stream)
    {
        var stopwatch = Stopwatch.StartNew();
        try
        {
            CompressionType compression;
            ColorDepth colorDepth;
            // By default Aspose renders a full colour image, which is often unnecessary and takes twice as long.
            // First check if any part of the document requires colour rendering to be preserved. If not, use G4 compression.
            if (PageRenderRequiresFullColour())
            {
                compression = CompressionType.LZW;
                colorDepth = ColorDepth.Default;
            }
            else
            {
                compression = CompressionType.CCITT4;
                colorDepth = ColorDepth.Format1bpp;
            }
            // The Size's Width and Height become the horizontal and vertical resolution, so a
            // 300x300 size renders at 300 by 300 dpi.
            var resolutionObject = new Resolution(resolution.Width, resolution.Height);
            var detailsOfTiffImage = new TiffSettings(compression, colorDepth, new Margins());
            var tiffDevice = new TiffDevice(resolutionObject, detailsOfTiffImage);
            _logger.LogInformation($"Rasterising page {_page.Number}. Compression={compression}");
            // Passing the page number as both the first and last page limits the output to this
            // single page.
            tiffDevice.Process(_document, _page.Number, _page.Number, stream);
        }
        finally
        {
            // This runs in the finally block so the elapsed time is logged even when colour
            // detection or rendering throws.
            stopwatch.Stop();
             _logger.LogInformation($"Render page to TIFF stream took {stopwatch.Elapsed}");
        }
    }

    /// <summary>
    /// Whether the page contains any colour that would be lost by rendering at 1bpp.
    /// </summary>
    private bool PageRenderRequiresFullColour()
    {
        // The background is checked first because a coloured background alone forces colour
        // output, and checking it needs no absorber pass.
        if (!IsBlackWhiteOrTransparentColour(_page.Background))
        {
            return true;
        }
        // Each segment of every text fragment is checked, and the first coloured one ends the
        // search.
        var absorber = new TextFragmentAbsorber();
        _page.Accept(absorber);
        foreach (var textFragment in absorber.TextFragments)
        {
            foreach (var segment in textFragment.Segments)
            {
                if (TextRenderRequiresFullColour(segment))
                {
                    return true;
                }
            }
        }
        var imagePlacementAbsorber = new ImagePlacementAbsorber();
        _page.Accept(imagePlacementAbsorber);
        foreach (var imagePlacement in imagePlacementAbsorber.ImagePlacements)
        {
            // Any image not already CCITT-encoded is treated as needing colour, even if its pixels
            // are monochrome.
            if (imagePlacement.Image.FilterType != ImageFilterType.CCITT)
            {
                return true;
            }
        }
        _page.FreeMemory();
        return false;
    }

    /// <summary>
    /// Invisible text is skipped because it produces no pixels. For visible text, the foreground,
    /// background and stroking colours must all pass the black, white or transparent test.
    /// </summary>
    private static bool TextRenderRequiresFullColour(TextSegment segment)
    {
        if (!segment.TextState.Invisible)
        {
            if (!IsBlackWhiteOrTransparentColour(segment.TextState.ForegroundColor))
            {
                return true;
            }
            if (!IsBlackWhiteOrTransparentColour(segment.TextState.BackgroundColor))
            {
                return true;
            }
            if (!IsBlackWhiteOrTransparentColour(segment.TextState.StrokingColor))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A null colour counts as acceptable, so a background or text segment with no colour set does
    /// not force colour rendering.
    /// </summary>
    private static bool IsBlackWhiteOrTransparentColour(Color colour) => colour == null || colour == Color.Transparent || colour == Color.Black || colour == Color.White;
}
