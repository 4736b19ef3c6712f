/*
 * Holds a fixed width by height grid of signed byte values, stored as one array per row.
 */
using System.Text;

namespace Mivoza.Pdf.NETStandard
{
    // A simple class that stores byte values in a two-dimensional array.
    internal sealed partial class ActivatorResolver
    {
        private sbyte[][] bytes;
        private int width;
        private int height;

        internal ActivatorResolver(int width, int height)
        {
            // Every row is allocated up front and every cell starts at 0. Accessors take (x, y)
            // but index bytes[y][x].
            this.bytes = new sbyte[height][];
            for (int y = 0; y < height; y++)
            {
                this.bytes[y] = new sbyte[width];
            }
            this.width = width;
            this.height = height;
        }

        internal int GetHeight()
        {
            return height;
        }

        internal int GetWidth()
        {
            return width;
        }

        internal sbyte Get(int x, int y)
        {
            return this.bytes[y][x];
        }

        /// <summary>
        /// Returns the live rows, so writes through the result change this grid.
        /// </summary>
        internal sbyte[][] GetByteArray()
        {
            return bytes;
        }

        internal void SetByte(int x, int y, sbyte value)
        {
            this.bytes[y][x] = value;
        }
        internal void SetByte(int x, int y, int value)
        {
            // Values outside -128..127 wrap in the cast when overflow is unchecked; for example,
            // 200 is stored as -56.
            this.bytes[y][x] = (sbyte)value;
        }

        internal void Clear(sbyte value)
        {
            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    this.bytes[y][x] = value;
                }
            }
        }

        /// <summary>
        /// Declared with new rather than override, so it only runs when called through an
        /// ActivatorResolver reference. Cells holding 0 or 1 print as digits, and any other value,
        /// such as one set by Clear(-1), prints as blanks.
        /// </summary>
        new public string ToString()
        {
            StringBuilder result = new StringBuilder(2 * width * height + 2);
            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    switch (bytes[y][x])
                    {
                        case 0:
                            result.Append(" 0");
                            break;
                        case 1:
                            result.Append(" 1");
                            break;
                        default:
                            result.Append("  ");
                            break;
                    }
                }
                result.Append('\n');
            }
            return result.ToString();
        }
    }
}
