/*
 * Stores a width by height grid of bits, packing each row into 32-bit ints, with bit x of a row at
 * position x & 31 of int x >> 5. Every row starts on an int boundary. GetRow copies one row into a
 * StoreContext a whole int at a time.
 */
#region using

using System;
using System.Text;

#endregion

namespace Mivoza.Pdf.NETStandard
{
    // A simple class that stores bits in a two-dimensional array.
    internal sealed class SolutionAttribute
    {
        // Attributes
        internal int width;
        internal int height;
        /// <summary>
        /// Ints per row, with width rounded up to a multiple of 32; for example, width 33 gives 2.
        /// </summary>
        internal int rowSize;
        /// <summary>
        /// Row-major with rowSize ints per row; bits past width in a row's last int are padding.
        /// </summary>
        internal int[] bits;

        // Constructor
        internal SolutionAttribute(int dimension)
            : this(dimension, dimension)
        {
        }

        internal SolutionAttribute(int width, int height)
        {
            if (width < 1 || height < 1)
            {
                throw new ArgumentException("Width and Height cannot be less than zero.");
            }
            this.width = width;
            this.height = height;
            int number = width >> 5;
            if ((width & 0x1f) != 0)
            {
                number++;
            }
            this.rowSize = number;
            bits = new int[number * height];
        }

        internal bool Get(int x, int y)
        {
            int offset = y * this.rowSize + (x >> 5);
            // Bit 0 is the least significant bit of its int, unlike the byte order in
            // ConfigEditor.
            return ((this.bits[offset] >> (x & 0x1f)) & 1) != 0;
        }
        internal void Set(int x, int y)
        {
            int offset = y * this.rowSize + (x >> 5);
            this.bits[offset] |= 1 << (x & 0x1f);
        }
        internal void Flip(int x, int y)
        {
            int offset = y * this.rowSize + (x >> 5);
            this.bits[offset] ^= 1 << (x & 0x1f);
        }
        internal void Clear()
        {
            int max = this.bits.Length;
            for (int i = 0; i < max; i++)
            {
                this.bits[i] = 0;
            }
        }

        internal void SetRegion(int left, int top, int regionWidth, int regionHeight)
        {
            if (top < 0 || left < 0)
            {
                throw new ArgumentException("Left and top must be greater than 0.");
            }
            if (regionHeight < 1 || regionWidth < 1)
            {
                throw new ArgumentException("Height and Width must greater than 1");
            }
            // The region covers the half-open ranges left to right and top to bottom, and it must
            // lie inside the matrix.
            int right = left + regionWidth;
            int bottom = top + regionHeight;
            if (bottom > this.height || right > this.width)
            {
                throw new ArgumentException("Region does not fit the matrix");
            }
            for (int y = top; y < bottom; y++)
            {
                int offset = y * this.rowSize;
                // Bits are set one at a time, so the cost grows with the region's area.
                for (int x = left; x < right; x++)
                {
                    this.bits[offset + (x >> 5)] |= 1 << (x & 0x1f);
                }
            }
        }
        // Extract a single row of bits
        internal StoreContext GetRow(int y, StoreContext row)
        {
            // A passed row is reused when it holds at least width bits; otherwise a new one is
            // made, so callers must use the returned instance.
            if (row == null || row.GetSize() < this.width)
            {
                row = new StoreContext(this.width);
            }
            int offset = y * rowSize;
            for (int x = 0; x < rowSize; x++)
            {
                // SetBulk replaces a whole int, so each of this row's ints overwrites any earlier
                // contents at that position.
                row.SetBulk(x << 5, bits[offset + x]);
            }
            return row;
        }

        internal int Width()
        {
            return width;
        }

        internal int Height()
        {
            return height;
        }

        internal int RowSize()
        {
            return rowSize;
        }
        /// <summary>
        /// Hides object.ToString. Set bits print as X followed by a space and clear bits as two
        /// spaces, one line per row.
        /// </summary>
        public string ToString()
        {
            StringBuilder buffer = new StringBuilder(height * (width + 1));
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    buffer.Append(Get(j, i) ? "X " : "  ");
                }
                buffer.Append('\n');
            }
            return buffer.ToString();
        }
    }
}
