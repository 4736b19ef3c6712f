/*
 * Composites rows with an exclusion blend in premultiplied 8-bit integers. Each colour channel
 * becomes (Cs*Ab + Cb*As - 2*Cs*Cb + Cs*(255-Ab) + Cb*(255-As) + 255) >> 8, and alpha becomes the
 * union As + Ab - As*Ab/255. Coverage scales all four source channels. Pixels whose coverage or
 * scaled alpha is 0 keep their destination value. Overloads handle packed 32-bit int rows and
 * 4-byte colour1, colour2, colour3, alpha rows, each with either a per-pixel source or one colour
 * for the row.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
    /// <summary>
    /// The class has no fields, so one instance can serve any number of rows and calls in any
    /// order.
    /// </summary>
    internal class ViewTree : ConfigSerializer
    {
        public ViewTree()
        {
        }

        /// <summary>
        /// Packed row form. Source pixel i is at source[sourceOffset + i], coverage at
        /// coverage[coverageOffset + i], and the destination at destination[destinationOffset + i].
        /// Alpha is in bits 24-31 and colour3 in bits 0-7.
        /// </summary>
        internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            int i;
            // The locals are declared once outside the loop, but each is assigned before use in
            // every iteration, so no value carries from one pixel to the next.
            byte dstAlpha, dstColor1, dstColor2, dstColor3;
            byte srcAlpha, srcColor1, srcColor2, srcColor3;
            for (i = 0; i < count; i++)
            {
                // Zero coverage leaves the pixel unread and unchanged.
                if (coverage[coverageOffset + i] != 0)
                {
                    srcAlpha = (byte)((source[sourceOffset + i] >> 24) & 0xff);
                    srcColor1 = (byte)((source[sourceOffset + i] >> 16) & 0xff);
                    srcColor2 = (byte)((source[sourceOffset + i] >> 8) & 0xff);
                    srcColor3 = (byte)((source[sourceOffset + i]) & 0xff);

                    // Coverage scales colour and alpha alike by (x * c + 255) >> 8: colour 200 and
                    // alpha 255 at coverage 128 become 100 and 128. Coverage 255 skips the
                    // scaling.
                    if (coverage[coverageOffset + i] < 255)
                    {
                        srcColor1 = (byte)((srcColor1 * coverage[coverageOffset + i] + 255) >> 8);
                        srcColor2 = (byte)((srcColor2 * coverage[coverageOffset + i] + 255) >> 8);
                        srcColor3 = (byte)((srcColor3 * coverage[coverageOffset + i] + 255) >> 8);
                        srcAlpha = (byte)((srcAlpha * coverage[coverageOffset + i] + 255) >> 8);
                    }
                    // This is 0 only when the source alpha was 0, since any nonzero alpha times
                    // nonzero coverage, plus 255, reaches at least 256.
                    if (srcAlpha != 0)
                    {
                        // get backdrop alpha
                        dstAlpha = (byte)(((destination[destinationOffset + i] >> 24) & 0xff));
                        // get backdrop color
                        dstColor1 = (byte)((destination[destinationOffset + i] >> 16) & 0xff);
                        dstColor2 = (byte)((destination[destinationOffset + i] >> 8) & 0xff);
                        dstColor3 = (byte)((destination[destinationOffset + i]) & 0xff);

                        // The inverse alphas bring in each layer's own colour where the other
                        // layer is transparent.
                        byte invDstAlpha = (byte)(255 - dstAlpha);
                        byte invSrcAlpha = (byte)(255 - srcAlpha);
                        // With both alphas at 255, Cs 200 over Cb 100 gives (51000 + 25500 - 40000
                        // + 0 + 0 + 255) >> 8 = 143. All terms share the 0..65025 scale, so one
                        // shift divides them together.
                        dstColor1 = (byte)((srcColor1 * dstAlpha + dstColor1 * srcAlpha - 2 * srcColor1 * dstColor1 + srcColor1 * invDstAlpha + dstColor1 * invSrcAlpha + 255) >> 8);
                        dstColor2 = (byte)((srcColor2 * dstAlpha + dstColor2 * srcAlpha - 2 * srcColor2 * dstColor2 + srcColor2 * invDstAlpha + dstColor2 * invSrcAlpha + 255) >> 8);
                        dstColor3 = (byte)((srcColor3 * dstAlpha + dstColor3 * srcAlpha - 2 * srcColor3 * dstColor3 + srcColor3 * invDstAlpha + dstColor3 * invSrcAlpha + 255) >> 8);
                        // The alpha union comes after the channels, which still need the old
                        // backdrop alpha.
                        dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 255) >> 8));

                        // An alpha of 128 or more sets the sign bit of the packed int; the byte
                        // masks used when reading still recover it.
                        destination[destinationOffset + i] = (dstAlpha << 24) + (dstColor1 << 16) + (dstColor2 << 8) + dstColor3;
                    }
                }
            }
        }
        /// <summary>
        /// One packed colour, color, is used for every pixel; only the coverage byte at
        /// coverage[coverageOffset + i] varies.
        /// </summary>
        internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
            int i;
            byte dstAlpha, dstColor1, dstColor2, dstColor3;
            byte srcAlpha, srcColor1, srcColor2, srcColor3;
            for (i = 0; i < count; i++)
            {
                if (coverage[coverageOffset + i] != 0)
                {
                    // color is unpacked again for each pixel because the coverage step overwrites
                    // these locals.
                    srcAlpha = (byte)((color >> 24) & 0xff);
                    srcColor1 = (byte)((color >> 16) & 0xff);
                    srcColor2 = (byte)((color >> 8) & 0xff);
                    srcColor3 = (byte)((color) & 0xff);
                    if (coverage[coverageOffset + i] < 255)
                    {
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

                        byte invDstAlpha = (byte)(255 - dstAlpha);
                        byte invSrcAlpha = (byte)(255 - srcAlpha);
                        // Same exclusion formula as the per-pixel overload, with the fixed colour
                        // against each backdrop pixel.
                        dstColor1 = (byte)((srcColor1 * dstAlpha + dstColor1 * srcAlpha - 2 * srcColor1 * dstColor1 + srcColor1 * invDstAlpha + dstColor1 * invSrcAlpha + 255) >> 8);
                        dstColor2 = (byte)((srcColor2 * dstAlpha + dstColor2 * srcAlpha - 2 * srcColor2 * dstColor2 + srcColor2 * invDstAlpha + dstColor2 * invSrcAlpha + 255) >> 8);
                        dstColor3 = (byte)((srcColor3 * dstAlpha + dstColor3 * srcAlpha - 2 * srcColor3 * dstColor3 + srcColor3 * invDstAlpha + dstColor3 * invSrcAlpha + 255) >> 8);
                        dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 255) >> 8));

                        destination[destinationOffset + i] = (dstAlpha << 24) + (dstColor1 << 16) + (dstColor2 << 8) + dstColor3;
                    }
                }
            }
        }

        /// <summary>
        /// Byte-buffer form: 4 bytes per pixel in the order colour1, colour2, colour3, alpha for
        /// source and destination, so pixel i starts at offset + 4 * i.
        /// </summary>
        internal override void Blend32BitRow(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            int i;
            byte dstAlpha, dstColor1, dstColor2, dstColor3;
            byte srcAlpha, srcColor1, srcColor2, srcColor3;
            for (i = 0; i < count; i++)
            {
                if (coverage[coverageOffset + i] != 0)
                {
                    srcColor1 = source[sourceOffset + 4 * i];
                    srcColor2 = source[sourceOffset + 4 * i + 1];
                    srcColor3 = source[sourceOffset + 4 * i + 2];
                    // Alpha is the fourth byte here, unlike the packed forms, where it is the top
                    // byte.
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
                        dstColor1 = destination[destinationOffset + 4 * i];
                        dstColor2 = destination[destinationOffset + 4 * i + 1];
                        dstColor3 = destination[destinationOffset + 4 * i + 2];
                        dstAlpha = destination[destinationOffset + 4 * i + 3];

                        byte invDstAlpha = (byte)(255 - dstAlpha);
                        byte invSrcAlpha = (byte)(255 - srcAlpha);
                        // Over a fully transparent backdrop (Ab 0, Cb 0), the result is the source
                        // colour: Cs 100 gives (100*255 + 255) >> 8 = 100.
                        dstColor1 = (byte)((srcColor1 * dstAlpha + dstColor1 * srcAlpha - 2 * srcColor1 * dstColor1 + srcColor1 * invDstAlpha + dstColor1 * invSrcAlpha + 255) >> 8);
                        dstColor2 = (byte)((srcColor2 * dstAlpha + dstColor2 * srcAlpha - 2 * srcColor2 * dstColor2 + srcColor2 * invDstAlpha + dstColor2 * invSrcAlpha + 255) >> 8);
                        dstColor3 = (byte)((srcColor3 * dstAlpha + dstColor3 * srcAlpha - 2 * srcColor3 * dstColor3 + srcColor3 * invDstAlpha + dstColor3 * invSrcAlpha + 255) >> 8);
                        dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 255) >> 8));

                        // Results are stored in the same colour1, colour2, colour3, alpha order
                        // they were read in, with alpha last.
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
            byte dstAlpha, dstColor1, dstColor2, dstColor3;
            byte srcAlpha, srcColor1, srcColor2, srcColor3;
            for (i = 0; i < count; i++)
            {
                if (coverage[coverageOffset + i] != 0)
                {
                    // These are unpacked again for each pixel because the coverage step below
                    // overwrites them.
                    srcAlpha = (byte)((color >> 24) & 0xff);
                    srcColor1 = (byte)((color >> 16) & 0xff);
                    srcColor2 = (byte)((color >> 8) & 0xff);
                    srcColor3 = (byte)((color) & 0xff);

                    if (coverage[coverageOffset + i] < 255)
                    {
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

                        byte invDstAlpha = (byte)(255 - dstAlpha);
                        byte invSrcAlpha = (byte)(255 - srcAlpha);
                        // Same exclusion formula as the other overloads, applied to the one
                        // colour.
                        dstColor1 = (byte)((srcColor1 * dstAlpha + dstColor1 * srcAlpha - 2 * srcColor1 * dstColor1 + srcColor1 * invDstAlpha + dstColor1 * invSrcAlpha + 255) >> 8);
                        dstColor2 = (byte)((srcColor2 * dstAlpha + dstColor2 * srcAlpha - 2 * srcColor2 * dstColor2 + srcColor2 * invDstAlpha + dstColor2 * invSrcAlpha + 255) >> 8);
                        dstColor3 = (byte)((srcColor3 * dstAlpha + dstColor3 * srcAlpha - 2 * srcColor3 * dstColor3 + srcColor3 * invDstAlpha + dstColor3 * invSrcAlpha + 255) >> 8);
                        dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 255) >> 8));

                        destination[destinationOffset + 4 * i] = dstColor1;
                        destination[destinationOffset + 4 * i + 1] = dstColor2;
                        destination[destinationOffset + 4 * i + 2] = dstColor3;
                        // Alpha goes to byte 3, matching the byte order read above.
                        destination[destinationOffset + 4 * i + 3] = dstAlpha;
                    }
                }
            }
        }
    }
}
