/*
 * Growable bit buffer that appends single bits, groups of bits or whole other buffers, and reads
 * bits back by position. Bits fill each byte from its most significant end, and the byte array
 * doubles when it is full.
 */
#region using

using System;
using System.Text;

#endregion

namespace Mivoza.Pdf.NETStandard
{
    // A simple, fast array of bits, represented compactly by an array of bytes internally.
    internal sealed class ConfigEditor
    {
        /// <summary>
        /// Number of valid bits; the array can hold more bytes than these need.
        /// </summary>
        private int sizeInBits = 0;

        // Array of bits
        private byte[] array;

        // Initial storage size in bytes
        private const int DefaultSizeInBytes = 32;

        internal ConfigEditor()
        {
            this.sizeInBits = 0;
            this.array = new byte[DefaultSizeInBytes];
        }

        internal int GetBit(int index)
        {
            if (index < 0 || index >= this.sizeInBits)
            {
                throw new IndexOutOfRangeException("index");
            }
            // Shift binds looser than subtraction, so this shifts by 7 - (index & 7). Bit 0 of the
            // buffer is therefore the top bit of byte 0.
            return ((array[index >> 3] & 0xFF) >> 7 - (index & 0x7)) & 0x01;
        }

        internal int GetSizeInBits()
        {
            return this.sizeInBits;
        }

        internal int GetSizeInBytes()
        {
            return (this.sizeInBits + 7) >> 3;
        }

        internal void AppendBit(int bit)
        {
            if (bit != 0 && bit != 1)
            {
                throw new ArgumentOutOfRangeException("bit");
            }
            int numBitsInLastByte = this.sizeInBits & 0x7;
            // At a byte boundary, AppendByte adds a zero byte, growing the array if needed. The 8
            // it adds to the count is then taken back, so the new bit lands at the top of that
            // fresh byte.
            if (numBitsInLastByte == 0)
            {
                AppendByte(0);
                this.sizeInBits -= 8;
            }
            this.array[this.sizeInBits >> 3] |= (byte)(bit << (7 - numBitsInLastByte));
            this.sizeInBits++;
        }

        // Appends the least-significant bits, from value, in order from most-significant to
        // least-significant. For example, appending 6 bits from 0x000001E will append the bits
        // 0, 1, 1, 1, 1, 0 in that order.
        internal void AppendBits(int value, int numberOfBits)
        {
            if (numberOfBits < 0 || numberOfBits > 32)
            {
                throw new ArgumentOutOfRangeException("numberOfBits");
            }
            int next = numberOfBits;
            while (next > 0)
            {
                // Whole bytes are copied in one step only when the buffer is byte-aligned and at
                // least 8 bits remain. Example: appending 9 bits of 0x1AB at an aligned end adds
                // the byte 0xD5, then the bit 1.
                if ((this.sizeInBits & 0x7) == 0 && next >= 8)
                {
                    int nextByte = (value >> (next - 8)) & 0xFF;
                    AppendByte(nextByte);
                    next -= 8;
                }
                else
                {
                    int nextBit = (value >> (next - 1)) & 0x1;
                    AppendBit(nextBit);
                    next--;
                }
            }
        }

        internal void AppendConfigEditor(ConfigEditor other)
        {
            int max = other.GetSizeInBits();
            for (int i = 0; i < max; ++i)
            {
                this.AppendBit(other.GetBit(i));
            }
        }

        internal void Xor(ConfigEditor other)
        {
            // Covers only this buffer's used bytes; the other buffer must have at least that many
            // bytes.
            int max = (this.sizeInBits + 7) >> 3;
            for (int i = 0; i < max; i++)
            {
                this.array[i] ^= other.array[i];
            }
        }
        /// <summary>
        /// Hides object.ToString instead of overriding it.
        /// </summary>
        public string ToString()
        {
            StringBuilder result = new StringBuilder(sizeInBits);
            for (int i = 0; i < sizeInBits; i++)
            {
                if (GetBit(i) == 0)
                {
                    result.Append('0');
                }
                else if (GetBit(i) == 1)
                {
                    result.Append('1');
                }
            }
            return result.ToString();
        }
        internal byte[] ToBytes()
        {
            // Returns the backing array itself, which can be longer than GetSizeInBytes; the bytes
            // past the written bits are zero.
            return this.array;
        }

        // Add a byte value
        private void AppendByte(int value)
        {
            // Capacity doubles, so 32 bytes become 64 and then 128.
            if (this.sizeInBits >> 3 == array.Length)
            {
                byte[] newArray = new byte[array.Length << 1];
                System.Array.Copy(this.array, 0, newArray, 0, this.array.Length);
                this.array = newArray;
            }
            this.array[this.sizeInBits >> 3] = (byte)value;
            this.sizeInBits += 8;
        }
    }
}
