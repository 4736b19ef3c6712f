/*
 * Fills a span by nearest-neighbour lookup in a palette-indexed image. SearchIcon turns the
 * clamped source pixel into an entry of the four-byte palette; it returns 0 here and is overridden
 * to read real indices.
 */
using Mivoza.Pdf.Content;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal class ResourceManager : ConnectionContext
    {
        private byte[] childHandler;

        internal ResourceManager(PdfVisualImage image, AddinOptions scanner, byte[] palette, byte alpha)
            : base(image, scanner, alpha)
        {
            this.messageAvailable = 1;
            this.childHandler = palette;
        }

        internal virtual int SearchIcon(int x, int y)
        {
            return 0;
        }

        internal override void GenerateSpan(int[] pixels, int offset, int x, int y, int count)
        {
            // The 0.5 offsets sample each destination pixel at its centre before the matrix maps
            // it into source space.
            scanner.Begin(x + this.cancelPosition, y + this.childName, count);
            int width = image.Width;
            int height = image.Height;
            do
            {
                int index;
                int fx = 0;
                int fy = 0;
                scanner.GetCoordinates(ref fx, ref fy);
                int sx = fx >> 8;
                int sy = fy >> 8;
                if (sx < 0)
                {
                    sx = 0;
                }
                if (sx >= width)
                {
                    sx = width - 1;
                }
                if (sy < 0) 
                {
                    sy = 0;
                }
                if (sy >= height)
                {
                    sy = height - 1;
                }
                // The row is flipped before SearchIcon receives it, so overrides index stored rows
                // directly.
                index = SearchIcon(sx, image.Height - sy - 1);
                // Palette bytes 0, 1 and 2 land in bits 16, 8 and 0, and byte 3 goes in the top
                // byte; a value of 128 or more there makes the int negative, which only reflects
                // its bit pattern.
                pixels[offset] = (childHandler[4 * index + 3] << 24) + (childHandler[4 * index] << 16) + (childHandler[4 * index + 1] << 8) + childHandler[4 * index + 2];
                offset++;
                scanner = AddinOptions.Next(scanner);
                count--;
            }
            while (count > 0);
        }
    }
}
