/*
 * Finds box-shaped marks in one zone of a page image that arrives as a packed DIB in global
 * memory. FindOmrBoxes is the only entry point. ReadDarkPixels locks the memory, reads the bitmap
 * header and palette, and marks each pixel of the zone, clipped to the page, as dark or light.
 * FindBoxes then gathers touching dark pixels into groups and keeps the bounding rectangle of each
 * group that is large enough. OrderIntoLines sorts those rectangles into reading order, and the
 * handle is freed once it has passed the null check.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Recognition
{
    /// <summary>
    /// Finds the OMR boxes in a zone of a page image made ready for it (binarised, lines removed): each group of touching
    /// dark pixels big enough to be a box is one box, its bounding rectangle in page pixels. Boxes come back line by
    /// line, top to bottom and left to right, the first box of each line after the first marked NewLine.
    /// </summary>
    internal static class OmrRecognition
    {
        /// <summary>Smaller groups of pixels are specks left by the clean-up, not boxes.</summary>
        private const int MINIMUM_BOX_SIZE = 4;

        /// <summary>
        /// Locking the handle gives the address of the packed DIB, which holds the info header,
        /// then the palette, then the pixel rows.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern IntPtr GlobalLock(IntPtr h_mem);

        /// <summary>
        /// Each GlobalLock is paired with a GlobalUnlock in the finally block of ReadDarkPixels.
        /// </summary>
        [DllImport("kernel32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GlobalUnlock(IntPtr h_mem);

        /// <summary>
        /// Takes the page as a packed DIB (a global memory handle, which this frees) and the zone to search.
        /// </summary>
        public static OmrBoxResult[] FindOmrBoxes(IntPtr page_dib, Rectangle zone_rectangle, ILogger logger)
        {
            // A null handle has nothing to free, so it returns before the try whose finally
            // disposes the handle.
            if (page_dib == IntPtr.Zero)
            {
                return [];
            }
            try
            {
                var dark = ReadDarkPixels(page_dib, zone_rectangle, out var zone);
                var boxes = FindBoxes(dark, zone);
                logger.LogInformation("{count} OMR box(es) found in {zone}", boxes.Length, zone_rectangle);
                return boxes;
            }
            catch (Exception ex)
            {
                // Any failure while reading or grouping is logged and gives no boxes, rather than
                // reaching the caller.
                logger.LogError("{ex}", ex);
                return [];
            }
            finally
            {
                // Runs after success and failure alike, so the caller must not use the handle
                // after this call.
                Drarivan.ImagXpressSdk.ImageX.DisposeHdib(page_dib);
            }
        }

        // The zone's dark pixels (true = dark), the zone clipped to the page.
        private static bool[,] ReadDarkPixels(IntPtr page_dib, Rectangle zone_rectangle, out Rectangle zone)
        {
            var header = GlobalLock(page_dib);
            if (header == IntPtr.Zero)
            {
                throw new InvalidOperationException("The page image could not be read");
            }
            try
            {
                // The offsets follow the Windows BITMAPINFOHEADER layout: size at 0, width at 4,
                // signed height at 8, bit count at 14 and colours used at 32.
                int header_size = Marshal.ReadInt32(header, 0);
                int width = Marshal.ReadInt32(header, 4);
                int height = Marshal.ReadInt32(header, 8);
                int bit_count = Marshal.ReadInt16(header, 14);
                int colours_used = Marshal.ReadInt32(header, 32);
                // Only images of 8 bits or fewer have a palette, and 0 colours used means the full
                // table, e.g. 1 << 8 = 256 entries for 8 bits or 2 for 1 bit.
                int palette_count = bit_count <= 8 ? (colours_used != 0 ? colours_used : 1 << bit_count) : 0;
                // A positive height means the bottom row is stored first; the sign is dropped once
                // this is known.
                bool bottom_up = height > 0;
                height = Math.Abs(height);
                // Rows are padded to a multiple of 4 bytes: a 100-pixel 1-bit row is (100 + 31) /
                // 32 * 4 = 16 bytes, and a 24-bit one is (2400 + 31) / 32 * 4 = 300 bytes.
                int stride = ((width * bit_count + 31) / 32) * 4;
                var palette = new Color[palette_count];
                for (var i = 0; i < palette_count; i++)
                {
                    // Entries are stored blue, green, red, reserved, so the little-endian int
                    // holds red in bits 16 to 23 and blue in the low byte.
                    int rgb = Marshal.ReadInt32(header, header_size + i * 4);
                    palette[i] = Color.FromArgb((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
                }
                var bits = header + header_size + palette_count * 4;

                // A zone wholly off the page intersects to an empty rectangle and gives a 0 by 0
                // array.
                zone = Rectangle.Intersect(zone_rectangle, new Rectangle(0, 0, width, height));
                var dark = new bool[zone.Width, zone.Height];
                var row_bytes = new byte[stride];
                for (var y = 0; y < zone.Height; y++)
                {
                    int image_y = zone.Top + y;
                    // In a bottom-up image 1000 rows high, page row 0 is stored row 999.
                    int row = bottom_up ? height - 1 - image_y : image_y;
                    Marshal.Copy(bits + row * stride, row_bytes, 0, stride);
                    for (var x = 0; x < zone.Width; x++)
                    {
                        // A pixel counts as dark when its average brightness on the 0 to 255 scale
                        // is below 128.
                        dark[x, y] = Brightness(row_bytes, zone.Left + x, bit_count, palette) < 128;
                    }
                }
                return dark;
            }
            finally
            {
                GlobalUnlock(page_dib);
            }
        }

        private static int Brightness(byte[] row, int x, int bit_count, Color[] palette)
        {
            switch (bit_count)
            {
                case 1:
                    // Eight pixels per byte with the leftmost in the high bit, so pixel 10 is byte
                    // 1 shifted right by 5.
                    return Luma(palette[(row[x >> 3] >> (7 - (x & 7))) & 1]);
                case 4:
                    // Two pixels per byte with the even one in the high nibble, so pixel 3 is the
                    // low nibble of byte 1.
                    return Luma(palette[(row[x >> 1] >> ((x & 1) == 0 ? 4 : 0)) & 0x0F]);
                case 8:
                    return Luma(palette[row[x]]);
                default:
                    int bytes = bit_count / 8;
                    int offset = x * bytes;
                    // The three colour bytes are averaged, so their blue-green-red order needs no
                    // swap.
                    return (row[offset] + row[offset + 1] + row[offset + 2]) / 3;
            }
        }

        private static int Luma(Color colour) => (colour.R + colour.G + colour.B) / 3;

        /// <summary>
        /// Each dark pixel not yet seen starts a fill over all dark pixels joined to it, diagonals
        /// included, and the fill widens a bounding rectangle as it goes.
        /// </summary>
        private static OmrBoxResult[] FindBoxes(bool[,] dark, Rectangle zone)
        {
            int width = dark.GetLength(0), height = dark.GetLength(1);
            var seen = new bool[width, height];
            var boxes = new List<Rectangle>();
            // An explicit stack means the size of a group does not depend on recursion depth.
            var stack = new Stack<Point>();
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    if (!dark[x, y] || seen[x, y])
                    {
                        continue;
                    }
                    int left = x, right = x, top = y, bottom = y;
                    // Pixels are marked when pushed rather than when popped, so no pixel enters
                    // the stack twice.
                    seen[x, y] = true;
                    stack.Push(new Point(x, y));
                    while (stack.Count > 0)
                    {
                        var p = stack.Pop();
                        left = Math.Min(left, p.X); right = Math.Max(right, p.X);
                        top = Math.Min(top, p.Y); bottom = Math.Max(bottom, p.Y);
                        for (var dy = -1; dy <= 1; dy++)
                        {
                            for (var dx = -1; dx <= 1; dx++)
                            {
                                int nx = p.X + dx, ny = p.Y + dy;
                                if (nx >= 0 && ny >= 0 && nx < width && ny < height && dark[nx, ny] && !seen[nx, ny])
                                {
                                    seen[nx, ny] = true;
                                    stack.Push(new Point(nx, ny));
                                }
                            }
                        }
                    }
                    // Both sides must reach 4 pixels, so a 3 by 20 fragment is dropped.
                    if (right - left + 1 >= MINIMUM_BOX_SIZE && bottom - top + 1 >= MINIMUM_BOX_SIZE)
                    {
                        // Adding the zone's corner turns zone coordinates back into page pixels.
                        boxes.Add(new Rectangle(zone.Left + left, zone.Top + top, right - left + 1, bottom - top + 1));
                    }
                }
            }
            return OrderIntoLines(boxes);
        }

        // A box starts a new line when its top is below the bottom of every box on the current line.
        private static OmrBoxResult[] OrderIntoLines(List<Rectangle> boxes)
        {
            var result = new List<OmrBoxResult>();
            var lines = new List<List<Rectangle>>();
            foreach (var box in boxes.OrderBy(b => b.Top))
            {
                var line = lines.LastOrDefault();
                // Bottom is Top + Height, so after a box at top 10 with height 20, a box with top
                // 30 joins the line and one with top 31 starts a new line.
                if (line is null || box.Top > line.Max(b => b.Bottom))
                {
                    lines.Add(line = new List<Rectangle>());
                }
                line.Add(box);
            }
            foreach (var line in lines)
            {
                var first = true;
                foreach (var box in line.OrderBy(b => b.Left))
                {
                    // result is still empty for the first box of the first line, so only later
                    // lines are flagged.
                    result.Add(new OmrBoxResult { NewLine = first && result.Count > 0, Area = box, Text = string.Empty });
                    first = false;
                }
            }
            return result.ToArray();
        }
    }
}
