using System;

namespace Mivoza.Pdf.NETStandard
{
    // An array of bytes

    internal sealed class DriveHelper
    {
        /// <summary>
        /// Capacity used for the first append when the buffer is empty.
        /// </summary>
        private const int InitialSize = 32;

        private byte[] bytes;
        private int size;

        // Nothing to start with, will grow to accept soon
        internal DriveHelper()
        {
            this.bytes = null;
            this.size = 0;
        }

        internal DriveHelper(int size)
        {
            // Size equals the length, so the bytes start zeroed and appends go after them.
            this.bytes = new byte[size];
            this.size = size;
        }

        internal DriveHelper(byte[] bytes)
        {
            // The array is wrapped without copying, so later changes to it show through.
            this.bytes = bytes;
            this.size = this.bytes.Length;
        }

        // returns an element of the array
        internal int GetPosition(int index)
        {
            // Masking returns 0..255 rather than a negative value.
            return bytes[index] & 255;
        }

        // sets an element to a specific value
        internal void SetPosition(int index, int value)
        {
            this.bytes[index] = (byte)value;
        }

        internal int GetSize()
        {
            return size;
        }

        internal bool IsEmpty()
        {
            return size == 0;
        }

        // adds a new element to the end of the array
        internal void AppendValue(int value)
        {
            // An empty buffer always reallocates to 32 bytes; otherwise capacity doubles once it
            // is full.
            if (this.size == 0 || this.size >= this.bytes.Length)
            {
                int newSize = System.Math.Max(InitialSize, (size << 1));
                ExpandArray(newSize);
            }
            this.bytes[size] = (byte)value;
            this.size++;
        }

        // reserve more space for the array
        internal void ExpandArray(int capacity)
        {
            // Never shrinks: a capacity not above the current length leaves the array as is.
            if (this.bytes == null || this.bytes.Length < capacity)
            {
                byte[] newArray = new byte[capacity];
                if (this.bytes != null)
                {
                    System.Array.Copy(this.bytes, 0, newArray, 0, this.bytes.Length);
                }
                this.bytes = newArray;
            }
        }

        // replaces the contents with a copy of part of the source array
        internal void SetArray(byte[] source, int offset, int count)
        {
            // Copies the bytes, so later changes to source do not show through.
            this.bytes = new byte[count];
            this.size = count;

            for (int i = 0; i < count; i++)
            {
                this.bytes[i] = source[offset + i];
            }
        }
    }
}
