#region using

using System;
using System.Text;

#endregion

namespace Mivoza.Pdf.NETStandard
{
    // A simple class that stores Boolean values as bits.
    // This class is useful for very large arrays of bits that must be fast.
    internal sealed class StoreContext
    {
        // Attributes
        internal int[] bits;
        /// <summary>
        /// size counts bits; bits holds them 32 per int, with bit i at 1 &lt;&lt; (i &amp; 31).
        /// </summary>
        internal int size;

        // Constructor
        internal StoreContext(int size)
        {
            // A size of 1 is accepted; only zero and negative sizes throw.
            if (size < 1)
            {
                throw new ArgumentException("Array size must be greater than 1.");
            }
            this.size = size;
            this.bits = MakeArray(size);
        }

        internal int GetSize()
        {
            return this.size;
        }

        internal bool Get(int index)
        {
            return (this.bits[index >> 5] & (1 << (index & 0x1f))) != 0;
        }

        internal void SetBit(int index)
        {
            this.bits[index >> 5] |= (1 << (index & 0x1f));
        }
        internal void Flip(int index)
        {
            this.bits[index >> 5] ^= (1 << (index & 0x1f));
        }
        internal void SetBulk(int index, int newBits)
        {
            // Overwrites all 32 bits of the word containing index, so index should be a multiple
            // of 32.
            this.bits[index >> 5] = newBits;
        }

        internal void Clear()
        {
            int length = this.bits.Length;
            for (int i = 0; i < length; i++) this.bits[i] = 0;
        }

        /// <summary>
        /// The range is half-open. Example: start 3 and end 5 test bits 3 and 4 with mask 0x18.
        /// </summary>
        internal bool IsRange(int start, int end, bool value)
        {
            if (end < start)
            {
                throw new ArgumentException();
            }
            if (end == start)
            {
                return true; // Empty range matches
            }
            end--; // will be easier to treat this as the last actually set bit -- inclusive

            int firstInt = start >> 5;
            int lastInt = end >> 5;
            for (int i = firstInt; i <= lastInt; i++)
            {
                int firstBit = i > firstInt ? 0 : start & 0x1f;
                int lastBit = i < lastInt ? 31 : end & 0x1f;
                int mask;
                // A fully covered int uses mask -1, all 32 bits.
                if (firstBit == 0 && lastBit == 31)
                {
                    mask = -1;
                }
                else
                {
                    mask = 0;
                    for (int j = firstBit; j <= lastBit; j++)
                    {
                        mask |= 1 << j;
                    }
                }

                // Return false if we're looking for 1s and the masked bits[i] isn't all 1s (that is,
                // equals the mask, or we're looking for 0s and the masked portion is not all 0s
                if ((this.bits[i] & mask) != (value ? mask : 0))
                {
                    return false;
                }
            }
            return true;
        }

        internal int[] GetBitArray()
        {
            return bits;
        }

        internal void Reverse()
        {
            // Bit i takes the old bit size - 1 - i; padding bits beyond size end up cleared.
            // Example: size 3, 001 becomes 100.
            int[] newBits = new int[bits.Length];
            int len = size;
            for (int i = 0; i < len; i++)
            {
                if (this.Get((len - i - 1)))
                {
                    newBits[i >> 5] |= 1 << (i & 0x1f);
                }
            }
            bits = newBits;
        }

        private static int[] MakeArray(int size)
        {
            // Ints needed is size / 32 rounded up; size 33 takes 2.
            int arraySize = size >> 5;
            if ((size & 0x1f) != 0)
            {
                arraySize++;
            }
            return new int[arraySize];
        }

        public string ToString()
        {
            StringBuilder result = new StringBuilder(this.size);
            for (int i = 0; i < size; i++)
            {
                // A space goes before every group of 8 bits.
                if ((i & 0x07) == 0)
                {
                    result.Append(' ');
                }
                result.Append(this.Get(i) ? 'X' : '.');
            }
            return result.ToString();
        }
    }
}
