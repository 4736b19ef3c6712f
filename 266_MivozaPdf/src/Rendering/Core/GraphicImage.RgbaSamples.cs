// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// GetRgbaSamples is written for the build's image drawing (Rendering/Imaging/ImageRenderer.cs): it
// turns every pixel into R, G, B, A bytes (a mask gives its coverage in A), from the layouts the
// decoder prepares for the default renderer, else row by row through the image's pixel provider.
#pragma warning disable
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Rendering.Core
{
    partial class GraphicImage
    {
        private byte[] rgbaSamples;

        internal void ConvertToColorSpace(global::Mivoza.Pdf.Graphics.PdfColorSpace p0) { throw new global::System.NotSupportedException("GraphicImage.ConvertToColorSpace is not available in this build."); }
        internal global::Mivoza.Pdf.Rendering.Core.GraphicImage TransformImage(global::Mivoza.Pdf.Graphics.PdfMatrix p0, int p1, int p2, int p3, int p4) { throw new global::System.NotSupportedException("GraphicImage.TransformImage is not available in this build."); }

        /// <summary>The pixels as R, G, B, A bytes, row 0 at the top; read once and kept.</summary>
        internal byte[] GetRgbaSamples()
        {
            if (rgbaSamples != null)
                return rgbaSamples;
            PdfRenderingSurface surface = image;
            int width = surface.Width, height = surface.Height;
            if (surface.BuildStream > 1 && ReadPreparedSamples(out rgbaSamples))
                return rgbaSamples;
            int channels = surface.BuildStream;
            PdfColorSpace colorSpace = surface.ColorSpace;
            PdfColorSpaceType type = colorSpace == null ? PdfColorSpaceType.Gray : colorSpace.Type;
            var rgba = new byte[width * height * 4];
            var span = new byte[width * channels + 8];
            int components = channels - 1;
            var values = new double[System.Math.Max(components, 1)];
            var rgb = new byte[4];
            for (int y = 0; y < height; y++)
            {
                surface.GetSpan(0, y, width, span, 0);
                for (int x = 0; x < width; x++)
                {
                    int s = x * channels, d = (y * width + x) * 4;
                    if (channels == 1)
                    {
                        // A mask: the sample is the coverage.
                        rgba[d + 3] = span[s];
                        continue;
                    }
                    if (components == 1 && (type == PdfColorSpaceType.Gray || type == PdfColorSpaceType.CalGray))
                    {
                        rgb[0] = rgb[1] = rgb[2] = span[s];
                    }
                    else if (components == 3 && (type == PdfColorSpaceType.Rgb || type == PdfColorSpaceType.CalRgb))
                    {
                        rgb[0] = span[s]; rgb[1] = span[s + 1]; rgb[2] = span[s + 2];
                    }
                    else if (type == PdfColorSpaceType.Indexed)
                    {
                        // Indexed samples are the palette index itself.
                        values[0] = span[s];
                        colorSpace.ConvertToRgb(values, 0, rgb, 0);
                    }
                    else
                    {
                        for (int c = 0; c < components; c++)
                            values[c] = span[s + c] / 255.0;
                        colorSpace.ConvertToRgb(values, 0, rgb, 0);
                    }
                    rgba[d] = rgb[0]; rgba[d + 1] = rgb[1]; rgba[d + 2] = rgb[2];
                    rgba[d + 3] = span[s + components];
                }
            }
            rgbaSamples = rgba;
            return rgba;
        }

        /// <summary>
        /// Reads an image the decoder prepared for the default renderer (the layouts IconInvoker.RenderImage
        /// tells apart): 4 bytes a pixel are R, G, B, A (a soft mask, a stencil /Mask or a colour key
        /// already applied); without a palette 3 bytes a pixel are R, G, B (CMYK and DeviceN images
        /// already converted); with a palette the samples (1, 2, 4 or 8 bits) index its R, G, B, A entries.
        /// </summary>
        private bool ReadPreparedSamples(out byte[] rgba)
        {
            rgba = null;
            var visualImage = (image as ImageRenderingSurface)?.PixelProvider?.Image;
            var stream = visualImage?.ImageStream as global::Mivoza.Pdf.Core.PdfImageStream;
            if (stream == null || stream.Strips == null || stream.Strips.Length != 1)
                return false;
            byte[] strip = stream.Strips[0];
            int width = visualImage.Width, height = visualImage.Height;
            if (width <= 0 || height <= 0)
                return false;
            int stride = strip.Length / height;
            byte[] palette = visualImage.Palette;
            var result = new byte[width * height * 4];
            if (strip.Length == width * height * 4)
            {
                System.Buffer.BlockCopy(strip, 0, result, 0, result.Length);
            }
            else if (palette == null)
            {
                if (stride < width * 3)
                    return false;
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        int s = y * stride + x * 3, d = (y * width + x) * 4;
                        result[d] = strip[s]; result[d + 1] = strip[s + 1]; result[d + 2] = strip[s + 2]; result[d + 3] = 255;
                    }
            }
            else
            {
                int bits = visualImage.BitsPerComponent;
                if ((bits != 1 && bits != 2 && bits != 4 && bits != 8) || stride < (width * bits + 7) / 8)
                    return false;
                int entries = palette.Length / 4;
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        int bit = x * bits;
                        int index = (strip[y * stride + bit / 8] >> (8 - bits - bit % 8)) & ((1 << bits) - 1);
                        if (index >= entries)
                            continue;
                        System.Buffer.BlockCopy(palette, index * 4, result, (y * width + x) * 4, 4);
                    }
            }
            rgba = result;
            return true;
        }
    }
}
