/*
 * Reads pixels from the image stream, which stores ColorSpace.ColorComponentCount bytes per pixel.
 * GetPixel scales one pixel's samples to 0..1, converts them to RGB through the color space and
 * sets the byte at offset + 3 to 255. GetSpan copies a run's raw samples without conversion and
 * writes 255 after each pixel.
 */
using PixelProvider = Mivoza.Pdf.Rendering.Core.PixelProviders.PixelProvider;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Rendering.Core.PixelProviders;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal partial class ViewProvider : PixelProvider
    {
        private Dictionary<byte, int> colorCache;
        /// <summary>
        /// Scratch array that every GetPixel call reuses and overwrites.
        /// </summary>
        private double[] components;
        private int componentCount;

        internal ViewProvider(PdfVisualImage image)
            : base(image)
        {
            this.colorCache = new Dictionary<byte, int>();
            this.componentCount = image.ColorSpace.ColorComponentCount;
            this.components = new double[this.componentCount];
        }

        internal override void GetPixel(int x, int y, byte[] buffer, int offset)
        {
            var samples = new byte[this.componentCount];
            int position = (y * this.image.Width + x) * this.componentCount;
            ((Stream)this.image.ImageStream).Position = position;
            ((Stream)this.image.ImageStream).Read(samples, 0, samples.Length);
            for (int i = 0; i < samples.Length; i++)
            {
                this.components[i] = (int)samples[i] / 255.0;
            }
            image.ColorSpace.ConvertToRgb(this.components, 0, buffer, offset);
            buffer[offset + 3] = 255;
        }

        internal override void GetSpan(int x, int y, int count, byte[] buffer, int offset)
        {
            // The whole run is read in one call, starting at (y * width + x) * componentCount.
            var samples = new byte[count * this.componentCount];
            ((Stream)this.image.ImageStream).Position = (y * this.image.Width + x) * this.componentCount;
            ((Stream)this.image.ImageStream).Read(samples, 0, samples.Length);
            int component = 0;
            for (int i = 0; i < count; i++)
            {
                component = 0;
                while (component < this.componentCount)
                {
                    // Each output pixel takes componentCount + 1 bytes: with 3 components, pixel 2
                    // fills offset + 8 to offset + 10 and gets 255 at offset + 11.
                    buffer[offset + i * (this.componentCount + 1) + component] = samples[i * this.componentCount + component];
                    component++;
                }
                buffer[offset + i * (this.componentCount + 1) + component] = 255;
            }
        }
    }
}
