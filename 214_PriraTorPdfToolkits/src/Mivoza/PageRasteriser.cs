/*
 * Renders one library page to pixels in two ways: as a TIFF written to a stream from a bitonal,
 * grayscale or colour surface, or as a 32-bit ARGB System.Drawing bitmap. Both paths build a
 * renderer, pick a surface, apply shared settings at the requested horizontal and vertical
 * resolution, render with content errors ignored, and log each ignored error as a warning. The
 * TIFF path returns the pixel size of the rendered image. The bitmap path copies the surface's
 * pixel rows into a locked bitmap.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.Extensions.Logging;
using Mivoza.Pdf;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.Imaging;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace PriraTor.Pdf.Toolkits.Mivoza;

internal class PageRasteriser : IRasterisePage
{
    private readonly ILogger _logger;
    private readonly global::Mivoza.Pdf.PdfPage _page;

    public PageRasteriser(ILogger logger, global::Mivoza.Pdf.PdfPage page)
    {
        _logger = logger;
        _page = page;
    }

    public Size RasteriseToTiff(Stream stream, RasteriseOptions options)
    {
        PdfPageRenderer renderer = new(_page);

        PdfByteRenderingSurface rendering_surface = CreateRenderingSurface(renderer, options);

        PdfRendererSettings render_settings = CreateRenderSettings(options, rendering_surface);

        // Bitonal output uses plain TIFF, while grayscale and colour use LZW-compressed TIFF.
        PdfPageImageFormat image_format = options.ColourModel == RasteriseColourModels.Bitonal
            ? PdfPageImageFormat.TIFF
            : PdfPageImageFormat.TIFFLZW;

        _logger.LogInformation("Rasterising PDF page to {ImageFormat}: RenderingSurface={RenderingSurface:l}, DpiX={DpiX}, DpiY={DpiY}",
            image_format, rendering_surface.GetType().Name, options.Resolution.Horizontal, options.Resolution.Vertical);

        global::Mivoza.Pdf.Graphics.PdfSize raster_page_size = renderer.ConvertPageToImage(stream, image_format, render_settings);

        _logger.LogDebug("Raster page size = {Width}x{Height}", raster_page_size.Width, raster_page_size.Height);

        // Errors the renderer collected are only logged; the method still goes on to return the
        // page size.
        if (renderer.RenderingErrors?.Any() == true)
        {
            foreach (var err in renderer.RenderingErrors)
            {
                _logger.LogWarning("Ignored PDF content error: Type={Type}, Message='{Message:l}'", err.ErrorType, err.Message);
            }
        }

        // Convert.ToInt32 rounds to the nearest integer, with halves going to even, so a width of
        // 2479.5 becomes 2480.
        return new Size
        {
            Width = Convert.ToInt32(raster_page_size.Width),
            Height = Convert.ToInt32(raster_page_size.Height)
        };
    }

    private static PdfRendererSettings CreateRenderSettings(RasteriseOptions options, PdfRenderingSurface rendering_surface)
    {
        // The info DPI values are set equal to the render DPI. Annotations follow the caller's
        // option, while form fields, graphics, images and text are always rendered.
        return new PdfRendererSettings
        {
            RenderingSurface = rendering_surface,
            ErrorHandling = PdfRenderingErrorHandling.IgnoreContent,
            DpiX = options.Resolution.Horizontal,
            DpiY = options.Resolution.Vertical,
            InfoDpiX = options.Resolution.Horizontal,
            InfoDpiY = options.Resolution.Vertical,
            RenderAnnotations = options.IncludeAnnotations,
            RenderFormFields = true,
            RenderGraphics = true,
            RenderImages = true,
            RenderText = true,
        };
    }

    private static PdfByteRenderingSurface CreateRenderingSurface(PdfPageRenderer renderer, RasteriseOptions options)
    {
        switch (options.ColourModel)
        {
            case RasteriseColourModels.Bitonal:
                var bitonal_surface = renderer.CreateRenderingSurface<PdfBlackWhiteRenderingSurface>(options.Resolution.Horizontal, options.Resolution.Vertical);
                // The black-and-white surface is given a Floyd–Steinberg dithering filter for
                // turning shades into black and white pixels.
                bitonal_surface.BinarizationFilter = new PdfFloydSteinbergDitheringFilter();
                return bitonal_surface;

            case RasteriseColourModels.Grayscale:
                return renderer.CreateRenderingSurface<PdfGray8RenderingSurface>(options.Resolution.Horizontal, options.Resolution.Vertical);

            case RasteriseColourModels.Colour:
                return renderer.CreateRenderingSurface<PdfRgbRenderingSurface>(options.Resolution.Horizontal, options.Resolution.Vertical);

            // Any other colour model value throws before rendering starts.
            default:
                throw new NotSupportedException($"Raster colour model '{options.ColourModel}' is not supported");
        }
    }

    public unsafe Bitmap RasteriseToArgbBitmap(RasteriseOptions options)
    {
        PdfPageRenderer renderer = new(_page);

        PdfArgbIntRenderingSurface rendering_surface = renderer.CreateRenderingSurface<PdfArgbIntRenderingSurface>(
            options.Resolution.Horizontal, options.Resolution.Vertical);

        PdfRendererSettings render_settings = CreateRenderSettings(options, rendering_surface);

        _logger.LogInformation("Rasterising PDF page: RenderingSurface={RenderingSurface:l}, DpiX={DpiX}, DpiY={DpiY}",
            rendering_surface.GetType().Name, options.Resolution.Horizontal, options.Resolution.Vertical);

        global::Mivoza.Pdf.Graphics.PdfSize raster_page_size = renderer.ConvertPageToImage(render_settings);

        _logger.LogDebug("Raster page size = {Width}x{Height}", raster_page_size.Width, raster_page_size.Height);

        if (renderer.RenderingErrors?.Any() == true)
        {
            foreach (var err in renderer.RenderingErrors)
            {
                _logger.LogWarning("Ignored PDF content error: Type={Type}, Message='{Message:l}'", err.ErrorType, err.Message);
            }
        }

        // Unlike the TIFF path, the size here is truncated by the int cast, so a width of 2479.9
        // gives 2479 pixels.
        Bitmap bitmap = new((int)raster_page_size.Width, (int)raster_page_size.Height, PixelFormat.Format32bppArgb);

        bitmap.SetResolution((float)options.Resolution.Horizontal, (float)options.Resolution.Vertical);

        // Locking exposes the bitmap's pixel memory for writing; the finally block unlocks it even
        // if the copy throws.
        BitmapData bitmap_data = bitmap.LockBits(
            new Rectangle(0, 0, bitmap.Width, bitmap.Height),
            ImageLockMode.WriteOnly,
            bitmap.PixelFormat);

        try
        {
            int width = bitmap.Width;
            int stride = bitmap_data.Stride / 4;   // Convert from byte to int
            // For 32-bit pixels, a 2480-pixel row is 9920 bytes, so stride becomes 2480 ints.
            int buffer_size = bitmap_data.Height * stride;
            // Wraps the locked pixel memory as a span of ints, one ARGB pixel each, covering all
            // rows; this needs the unsafe context.
            Span<int> destination_buffer = new(bitmap_data.Scan0.ToPointer(), buffer_size);

            for (int line_index = 0; line_index < raster_page_size.Height; line_index++)
            {
                // Copy line
                Span<int> source_line = rendering_surface.Bitmap.AsSpan(line_index * width, width);
                // Source rows are packed width ints apart in the surface buffer, while destination
                // rows start every stride ints. Only width ints are copied into each destination
                // row.
                Span<int> destination_line = destination_buffer.Slice(line_index * stride, stride);
                source_line.CopyTo(destination_line);
            }
        }
        finally
        {
            bitmap.UnlockBits(bitmap_data);
        }

        return bitmap;
    }
}
