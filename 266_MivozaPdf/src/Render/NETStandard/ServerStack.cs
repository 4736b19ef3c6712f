/*
 * Composites rows with a difference blend in premultiplied 8-bit integers. Each colour channel
 * becomes Cs + Cb - 2*min(Cs*Ab, Cb*As)/255, and alpha becomes the union As + Ab - As*Ab/255.
 * Coverage scales all four source channels, so partial coverage fades colour and alpha together.
 * Overloads cover packed 32-bit int rows and 4-byte colour1, colour2, colour3, alpha rows, each
 * with either a per-pixel source or one colour for the row. Pixels with zero coverage or zero
 * scaled alpha keep their destination value.
 */
using System;

namespace Mivoza.Pdf.Render.NETStandard
{
    /// <summary>
    /// The class holds no state. Each overload writes only destination entries whose coverage and
    /// scaled alpha are both nonzero.
    /// </summary>
    internal class ServerStack : ConfigSerializer
    {
        public ServerStack()
        {
        }

        /// <summary>
        /// Blends a row of count packed pixels. Source pixel i is at
        /// source[sourceOffset + i], its coverage at coverage[coverageOffset + i], and the
        /// destination at destination[destinationOffset + i]. Packed pixels hold alpha in bits
        /// 24-31, then colour1, colour2 and colour3 down to bits 0-7. A count of 0 or less writes
        /// nothing.
        /// </summary>
        internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            int i;
            for (i = 0; i < count; i++)
            {
                // Zero coverage skips the pixel before any source or destination reads.
                if (coverage[coverageOffset + i] != 0)
                {
                    byte dstAlpha, dstColor1, dstColor2, dstColor3;
                    byte srcAlpha, srcColor1, srcColor2, srcColor3;
                    srcAlpha = (byte)((source[sourceOffset + i] >> 24) & 0xff);
                    srcColor1 = (byte)((source[sourceOffset + i] >> 16) & 0xff);
                    srcColor2 = (byte)((source[sourceOffset + i] >> 8) & 0xff);
                    srcColor3 = (byte)((source[sourceOffset + i]) & 0xff);

                    // Scaling colour and alpha by the same coverage keeps them in premultiplied
                    // proportion: colour 200 and alpha 255 at coverage 128 become 100 and 128.
                    if (coverage[coverageOffset + i] < 255)
                    {
                        srcColor1 = (byte)((srcColor1 * coverage[coverageOffset + i] + 255) >> 8);
                        srcColor2 = (byte)((srcColor2 * coverage[coverageOffset + i] + 255) >> 8);
                        srcColor3 = (byte)((srcColor3 * coverage[coverageOffset + i] + 255) >> 8);
                        srcAlpha = (byte)((srcAlpha * coverage[coverageOffset + i] + 255) >> 8);
                    }
                    // Scaled alpha is 0 only if the source alpha was 0, because a nonzero alpha
                    // times nonzero coverage, plus 255, is at least 256.
                    if (srcAlpha != 0)
                    {
                        // get backdrop alpha
                        dstAlpha = (byte)((destination[destinationOffset + i] >> 24) & 0xff);
                        // get backdrop color
                        dstColor1 = (byte)((destination[destinationOffset + i] >> 16) & 0xff);
                        dstColor2 = (byte)((destination[destinationOffset + i] >> 8) & 0xff);
                        dstColor3 = (byte)((destination[destinationOffset + i]) & 0xff);

                        // Math.Min takes the smaller of the two cross products on the 0..65025
                        // scale. With both alphas at 255, Cs 200 and Cb 50 give 200 + 50 - ((2 *
                        // 12750 + 255) >> 8) = 150, the absolute difference.
                        dstColor1 = (byte)(srcColor1 + dstColor1 - ((2 * Math.Min(srcColor1 * dstAlpha, dstColor1 * srcAlpha) + 255) >> 8));
                        dstColor2 = (byte)(srcColor2 + dstColor2 - ((2 * Math.Min(srcColor2 * dstAlpha, dstColor2 * srcAlpha) + 255) >> 8));
                        dstColor3 = (byte)(srcColor3 + dstColor3 - ((2 * Math.Min(srcColor3 * dstAlpha, dstColor3 * srcAlpha) + 255) >> 8));
                        // Alpha is updated after the channels, which read the old backdrop alpha.
                        // For example, 128 over 0 gives 128 + 0 - 0 = 128.
                        dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 255) >> 8));

                        // An alpha of 128 or more in bits 24-31 makes the int negative; the masks
                        // used when unpacking still recover each byte.
                        destination[destinationOffset + i] = (dstAlpha << 24) + (dstColor1 << 16) + (dstColor2 << 8) + dstColor3;
                    }
                }
            }
        }

        /// <summary>
        /// Same blend with one packed colour, color, for every pixel, so only coverage
        /// varies along the row. Coverage is read at coverage[coverageOffset + i].
        /// </summary>
        internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
            int i;
            for (i = 0; i < count; i++)
            {
                if (coverage[coverageOffset + i] != 0)
                {
                    byte dstAlpha, dstColor1, dstColor2, dstColor3;
                    byte srcAlpha, srcColor1, srcColor2, srcColor3;
                    // color is unpacked again for each pixel because the coverage step overwrites
                    // these locals.
                    srcAlpha = (byte)((color >> 24) & 0xff);
                    srcColor1 = (byte)((color >> 16) & 0xff);
                    srcColor2 = (byte)((color >> 8) & 0xff);
                    srcColor3 = (byte)((color) & 0xff);
                    if (coverage[coverageOffset + i] < 255)
                    {
                        // Same scaling of every channel as the per-pixel overload.
                        srcColor1 = (byte)((srcColor1 * coverage[coverageOffset + i] + 255) >> 8);
                        srcColor2 = (byte)((srcColor2 * coverage[coverageOffset + i] + 255) >> 8);
                        srcColor3 = (byte)((srcColor3 * coverage[coverageOffset + i] + 255) >> 8);
                        srcAlpha = (byte)((srcAlpha * coverage[coverageOffset + i] + 255) >> 8);
                    }
                    if (srcAlpha != 0)
                    {
                        dstAlpha = (byte)((destination[destinationOffset + i] >> 24) & 0xff);
                        dstColor1 = (byte)((destination[destinationOffset + i] >> 16) & 0xff);
                        dstColor2 = (byte)((destination[destinationOffset + i] >> 8) & 0xff);
                        dstColor3 = (byte)((destination[destinationOffset + i]) & 0xff);

                        // Same difference formula as the per-pixel overload, applied to the one
                        // colour against each backdrop pixel.
                        dstColor1 = (byte)(srcColor1 + dstColor1 - ((2 * Math.Min(srcColor1 * dstAlpha, dstColor1 * srcAlpha) + 255) >> 8));
                        dstColor2 = (byte)(srcColor2 + dstColor2 - ((2 * Math.Min(srcColor2 * dstAlpha, dstColor2 * srcAlpha) + 255) >> 8));
                        dstColor3 = (byte)(srcColor3 + dstColor3 - ((2 * Math.Min(srcColor3 * dstAlpha, dstColor3 * srcAlpha) + 255) >> 8));
                        dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 255) >> 8));

                        destination[destinationOffset + i] = (dstAlpha << 24) + (dstColor1 << 16) + (dstColor2 << 8) + dstColor3;
                    }
                }
            }
        }

        /// <summary>
        /// Byte-buffer form with 4 bytes per pixel in the order colour1, colour2, colour3, alpha.
        /// Source starts at sourceOffset and destination at destinationOffset. Coverage is one byte
        /// per pixel.
        /// </summary>
        internal override void Blend32BitRow(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            int i;
            for (i = 0; i < count; i++)
            {
                if (coverage[coverageOffset + i] != 0)
                {
                    byte dstAlpha, dstColor1, dstColor2, dstColor3;
                    byte srcAlpha, srcColor1, srcColor2, srcColor3;
                    // Alpha is the fourth byte here, unlike the packed forms, where it is the top
                    // byte.
                    srcColor1 = source[sourceOffset + 4 * i];
                    srcColor2 = source[sourceOffset + 4 * i + 1];
                    srcColor3 = source[sourceOffset + 4 * i + 2];
                    srcAlpha = source[sourceOffset + 4 * i + 3];

                    if (coverage[coverageOffset + i] < 255)
                    {
                        srcColor1 = (byte)((srcColor1 * coverage[coverageOffset + i] + 255) >> 8);
                        srcColor2 = (byte)((srcColor2 * coverage[coverageOffset + i] + 255) >> 8);
                        srcColor3 = (byte)((srcColor3 * coverage[coverageOffset + i] + 255) >> 8);
                        srcAlpha = (byte)((srcAlpha * coverage[coverageOffset + i] + 255) >> 8);
                    }
                    if (srcAlpha != 0)
                    {
                        // get backdrop color
                        dstColor1 = destination[destinationOffset + 4 * i];
                        dstColor2 = destination[destinationOffset + 4 * i + 1];
                        dstColor3 = destination[destinationOffset + 4 * i + 2];
                        // get backdrop alpha
                        dstAlpha = destination[destinationOffset + 4 * i + 3];

                        // Same difference formula. Over a transparent backdrop (Ab 0, Cb 0), the
                        // min is 0, so the result is just the scaled source colour.
                        dstColor1 = (byte)(srcColor1 + dstColor1 - ((2 * Math.Min(srcColor1 * dstAlpha, dstColor1 * srcAlpha) + 255) >> 8));
                        dstColor2 = (byte)(srcColor2 + dstColor2 - ((2 * Math.Min(srcColor2 * dstAlpha, dstColor2 * srcAlpha) + 255) >> 8));
                        dstColor3 = (byte)(srcColor3 + dstColor3 - ((2 * Math.Min(srcColor3 * dstAlpha, dstColor3 * srcAlpha) + 255) >> 8));
                        dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 255) >> 8));
                        // Channels and alpha are stored back in the same colour1, colour2,
                        // colour3, alpha order they were read in.
                        destination[destinationOffset + 4 * i] = dstColor1;
                        destination[destinationOffset + 4 * i + 1] = dstColor2;
                        destination[destinationOffset + 4 * i + 2] = dstColor3;
                        destination[destinationOffset + 4 * i + 3] = dstAlpha;
                    }
                }
            }
        }

        /// <summary>
        /// Single-colour byte form: color is packed with alpha in bits 24-31, and its colour1 from
        /// bits 16-23 goes to byte 0 of each 4-byte destination pixel.
        /// </summary>
        internal override void Blend32BitRow(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
            int i;
            for (i = 0; i < count; i++)
            {
                if (coverage[coverageOffset + i] != 0)
                {
                    byte dstAlpha, dstColor1, dstColor2, dstColor3;
                    byte srcAlpha, srcColor1, srcColor2, srcColor3;
                    srcAlpha = (byte)((color >> 24) & 0xff);
                    srcColor1 = (byte)((color >> 16) & 0xff);
                    srcColor2 = (byte)((color >> 8) & 0xff);
                    srcColor3 = (byte)((color) & 0xff);
                    if (coverage[coverageOffset + i] < 255)
                    {
                        // All four channels are scaled by coverage, as in the other overloads of
                        // this class.
                        srcColor1 = (byte)((srcColor1 * coverage[coverageOffset + i] + 255) >> 8);
                        srcColor2 = (byte)((srcColor2 * coverage[coverageOffset + i] + 255) >> 8);
                        srcColor3 = (byte)((srcColor3 * coverage[coverageOffset + i] + 255) >> 8);
                        srcAlpha = (byte)((srcAlpha * coverage[coverageOffset + i] + 255) >> 8);
                    }
                    if (srcAlpha != 0)
                    {
                        dstColor1 = destination[destinationOffset + 4 * i];
                        dstColor2 = destination[destinationOffset + 4 * i + 1];
                        dstColor3 = destination[destinationOffset + 4 * i + 2];
                        dstAlpha = destination[destinationOffset + 4 * i + 3];

                        // Same difference blend as above; alpha is stored in byte 3 after the
                        // channels.
                        dstColor1 = (byte)(srcColor1 + dstColor1 - ((2 * Math.Min(srcColor1 * dstAlpha, dstColor1 * srcAlpha) + 255) >> 8));
                        dstColor2 = (byte)(srcColor2 + dstColor2 - ((2 * Math.Min(srcColor2 * dstAlpha, dstColor2 * srcAlpha) + 255) >> 8));
                        dstColor3 = (byte)(srcColor3 + dstColor3 - ((2 * Math.Min(srcColor3 * dstAlpha, dstColor3 * srcAlpha) + 255) >> 8));
                        dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 255) >> 8));
                        destination[destinationOffset + 4 * i] = dstColor1;
                        destination[destinationOffset + 4 * i + 1] = dstColor2;
                        destination[destinationOffset + 4 * i + 2] = dstColor3;
                        destination[destinationOffset + 4 * i + 3] = dstAlpha;
                    }
                }
            }
        }
    }
}
