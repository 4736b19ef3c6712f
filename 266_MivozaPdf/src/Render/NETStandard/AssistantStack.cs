/*
 * Supplies pixel rows of a single-channel image by seeking into the image's stream and unpacking
 * 1, 2, 4, 8 or 16 bit samples into 8-bit values. The constructor works out the byte length of one
 * packed row from the width and bit depth. GetSpan uses that length to find the stream offset of a
 * run that starts at a given column and row. GetPixel goes through GetSpan with a run of one.
 * Masks get one byte per pixel, and other images get a value byte followed by an opaque 255 byte.
 */
using System.IO;

#nullable disable
namespace Mivoza.Pdf.Render.NETStandard
{
    internal partial class AssistantStack : Mivoza.Pdf.Rendering.Core.PixelProviders.PixelProvider
    {
        /// <summary>
        /// Packed bytes per image row, since rows start at multiples of this in the stream. For
        /// example, width 10 at 1 bit gives (10+7)/8 = 2.
        /// </summary>
        private int previousValues;
        /// <summary>
        /// Stream offset of the most recent read. It is separate from the GetSpan parameter of the
        /// same name, which is the write offset into the destination array.
        /// </summary>
        private int handlerLength;

        internal AssistantStack(Mivoza.Pdf.Content.PdfVisualImage addressPosition, bool activeWrapper)
          : base(addressPosition)
        {
            // The row length rounds up so that a partial trailing byte counts; width 5 at 2 bits
            // gives (5+3)/4 = 2 bytes. Any other depth leaves the row length at 0.
            switch (addressPosition.BitsPerComponent)
            {
                case 1:
                    this.previousValues = (addressPosition.Width + 7) / 8;
                    break;
                case 2:
                    this.previousValues = (addressPosition.Width + 3) / 4;
                    break;
                case 4:
                    this.previousValues = (addressPosition.Width + 1) / 2;
                    break;
                case 8:
                    this.previousValues = addressPosition.Width;
                    break;
                case 16:
                    this.previousValues = 2 * addressPosition.Width;
                    break;
            }
            // When set, GetSpan writes one byte per pixel; otherwise it writes a value/alpha pair
            // per pixel, so the destination needs twice the room.
            this.isMask = activeWrapper;
        }

        internal override void GetPixel(
          int addressPosition,
          int activeWrapper,
          byte[] activeSyncObject,
          int previousValues)
        {
            // Single-pixel form of GetSpan that reads a run of length 1.
            this.GetSpan(addressPosition, activeWrapper, 1, activeSyncObject, previousValues);
        }

        /// <summary>
        /// Parameters are start column, row, pixel count, destination array and destination offset,
        /// and the stream position is set from the first two on every call.
        /// </summary>
        internal override void GetSpan(
          int addressPosition,
          int activeWrapper,
          int activeSyncObject,
          byte[] previousValues,
          int handlerLength)
        {
            if (this.image.BitsPerComponent == 1)
            {
                // One extra byte covers a run that starts partway into a byte. Column 5 with count
                // 4 reads (4+7)/8+1 = 2 bytes, because columns 5 to 8 straddle two bytes.
                int length = (activeSyncObject + 7) / 8 + 1;
                byte[] buffer1 = new byte[length];
                this.handlerLength = activeWrapper * this.previousValues + addressPosition / 8;
                ((Stream)this.image.ImageStream).Position = (long)this.handlerLength;
                ((Stream)this.image.ImageStream).Read(buffer1, 0, length);
                if (!this.isMask)
                {
                    int index = 0;
                    for (int index1 = 0; index1 < activeSyncObject; ++index1)
                    {
                        // Bit 7 - column%8 holds the column, most significant bit first, and its 0
                        // or 1 scales to 0 or 255.
                        previousValues[handlerLength + 2 * index1] = (byte)(((int)buffer1[index] >> 7 - addressPosition % 8 & 1) * byte.MaxValue);
                        previousValues[handlerLength + 2 * index1 + 1] = byte.MaxValue;
                        ++addressPosition;
                        // The buffer index moves on each time the column crosses a byte boundary,
                        // so from column 5 it moves to the second byte after three pixels.
                        if (addressPosition % 8 == 0 && addressPosition != 0)
                            ++index;
                    }
                }
                else
                {
                    int index = 0;
                    for (int index2 = 0; index2 < activeSyncObject; ++index2)
                    {
                        previousValues[handlerLength + index2] = (byte)(((int)buffer1[index] >> 7 - addressPosition % 8 & 1) * byte.MaxValue);
                        ++addressPosition;
                        if (addressPosition % 8 == 0 && addressPosition != 0)
                            ++index;
                    }
                }
            }
            else if (this.image.BitsPerComponent == 2)
            {
                // Adding the column's place within its first byte keeps the last partial byte.
                // Column 3 with count 2 reads (2+3+3)/4 = 2 bytes.
                int length = (activeSyncObject + addressPosition % 4 + 3) / 4;
                byte[] buffer2 = new byte[length];
                this.handlerLength = activeWrapper * this.previousValues + addressPosition / 4;
                ((Stream)this.image.ImageStream).Position = (long)this.handlerLength;
                int num = ((Stream)this.image.ImageStream).Read(buffer2, 0, length);
                if (!this.isMask)
                {
                    for (int index = 0; index < activeSyncObject; ++index)
                    {
                        // Samples are indexed from the first byte read, and the shift picks the
                        // column's two bits, highest first. Multiplying by 85 spreads 0..3 over
                        // 0..255, since 3*85 = 255.
                        previousValues[handlerLength + 2 * index] = (byte)(((int)buffer2[(addressPosition % 4 + index) / 4] >> 2 * (3 - (addressPosition + index) % 4) & 3) * 85);
                        previousValues[handlerLength + 2 * index + 1] = byte.MaxValue;
                    }
                }
                else
                {
                    for (int index = 0; index < activeSyncObject; ++index)
                        previousValues[handlerLength + index] = (byte)(((int)buffer2[(addressPosition % 4 + index) / 4] >> 2 * (3 - (addressPosition + index) % 4) & 3) * 85);
                }
            }
            else if (this.image.BitsPerComponent == 4)
            {
                // Column 1 with count 2 reads (2+1+1)/2 = 2 bytes, as the run spans the low nibble
                // of one byte and the high nibble of the next.
                int length = (activeSyncObject + addressPosition % 2 + 1) / 2;
                byte[] buffer3 = new byte[length];
                this.handlerLength = activeWrapper * this.previousValues + addressPosition / 2;
                ((Stream)this.image.ImageStream).Position = (long)this.handlerLength;
                int num = ((Stream)this.image.ImageStream).Read(buffer3, 0, length);
                if (!this.isMask)
                {
                    for (int index = 0; index < activeSyncObject; ++index)
                    {
                        // The even column takes the high nibble and the odd column takes the low
                        // nibble.
                        previousValues[handlerLength + 2 * index] = (byte)((int)buffer3[(addressPosition % 2 + index) / 2] >> 4 * (1 - (addressPosition + index) % 2) & 15);
                        // Adding the nibble to itself shifted left four bits multiplies it by 17,
                        // so 15 becomes 255 and 8 becomes 136.
                        previousValues[handlerLength + 2 * index] = (byte)((uint)previousValues[handlerLength + 2 * index] + ((uint)previousValues[handlerLength + 2 * index] << 4));
                        previousValues[handlerLength + 2 * index + 1] = byte.MaxValue;
                    }
                }
                else
                {
                    for (int index = 0; index < activeSyncObject; ++index)
                    {
                        previousValues[handlerLength + index] = (byte)((int)buffer3[(addressPosition % 2 + index) / 2] >> 4 * (1 - (addressPosition + index) % 2) & 15);
                        // This is the same widening of the nibble to 0..255 as in the non-mask
                        // branch, written once per pixel with no alpha byte.
                        previousValues[handlerLength + index] = (byte)((uint)previousValues[handlerLength + index] + ((uint)previousValues[handlerLength + index] << 4));
                    }
                }
            }
            else if (this.image.BitsPerComponent == 8)
            {
                int length = activeSyncObject;
                byte[] buffer4 = new byte[length];
                // With one byte per sample, the column is the byte offset within the row.
                this.handlerLength = activeWrapper * this.previousValues + addressPosition;
                ((Stream)this.image.ImageStream).Position = (long)this.handlerLength;
                ((Stream)this.image.ImageStream).Read(buffer4, 0, length);
                if (!this.isMask)
                {
                    for (int index = 0; index < activeSyncObject; ++index)
                    {
                        previousValues[handlerLength + 2 * index] = buffer4[index];
                        previousValues[handlerLength + 2 * index + 1] = byte.MaxValue;
                    }
                }
                else
                {
                    for (int index = 0; index < activeSyncObject; ++index)
                        previousValues[handlerLength + index] = buffer4[index];
                }
            }
            else
            {
                // Any depth other than 1, 2, 4, 8 or 16 returns without writing to the
                // destination.
                if (this.image.BitsPerComponent != 16)
                    return;
                int length = 2 * activeSyncObject;
                byte[] buffer5 = new byte[length];
                // With two bytes per sample, the column offset doubles.
                this.handlerLength = activeWrapper * this.previousValues + addressPosition * 2;
                ((Stream)this.image.ImageStream).Position = (long)this.handlerLength;
                int num = ((Stream)this.image.ImageStream).Read(buffer5, 0, length);
                if (!this.isMask)
                {
                    for (int index = 0; index < activeSyncObject; ++index)
                    {
                        // Samples are big-endian. Combining the two bytes and then dividing by 256
                        // keeps only the high byte, so 0x12 0xFF gives 0x12.
                        previousValues[handlerLength + 2 * index] = (byte)(((int)buffer5[2 * index] * 256 + (int)buffer5[2 * index + 1]) / 256);
                        previousValues[handlerLength + 2 * index + 1] = byte.MaxValue;
                    }
                }
                else
                {
                    // The mask branch reduces each sample to its high byte the same way, writing
                    // it without an alpha byte.
                    for (int index = 0; index < activeSyncObject; ++index)
                        previousValues[handlerLength + index] = (byte)(((int)buffer5[2 * index] * 256 + (int)buffer5[2 * index + 1]) / 256);
                }
            }
        }
    }
}
