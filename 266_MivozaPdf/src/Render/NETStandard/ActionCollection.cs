/*
 * Composites rows of source pixels onto a destination row with a hard-light blend worked in
 * premultiplied 8-bit integers. Each overload serves one buffer layout: packed 32-bit ints, 4-byte
 * pixels, 3-byte destinations over an implied opaque backdrop, or gray with 2-byte source pixels
 * over 1-byte destinations. Each layout comes with either a per-pixel source or one colour for the
 * whole row. Every pixel takes the same path: skip it if coverage is 0, scale the source alpha by
 * coverage, skip it if that alpha is 0, then blend the colour channels and, where the destination
 * stores alpha, take the union of the alphas. Skipped pixels keep their destination value, and no
 * method keeps state between calls.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
    /// <summary>
    /// Overrides the row-blend methods of ConfigSerializer, so the caller chooses the overload that
    /// matches its buffer layout. Every overload reads coverage as one byte per pixel at
    /// coverageOffset + i, whatever the pixel stride.
    /// </summary>
    internal class ActionCollection : ConfigSerializer
    {
        /// <summary>
        /// The class has no fields, so construction does nothing and one instance can blend any
        /// number of rows.
        /// </summary>
        public ActionCollection()
        {
        }

        /// <summary>
        /// Packed row form. Source pixel i is at source[sourceOffset + i], coverage at
        /// coverage[coverageOffset + i], and the destination at destination[destinationOffset + i].
        /// Alpha is in bits 24-31.
        /// </summary>
        internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            // A count of 0 or less runs no iterations and leaves destination unchanged. Offsets
            // are not range-checked here, so an index past the end of an array throws
            // IndexOutOfRangeException.
            int i;
            for (i = 0; i < count; i++)
            {
                // Zero coverage leaves the pixel untouched and skips every read of source and
                // destination for it.
                if (coverage[coverageOffset + i] != 0)
                {
                    byte dstAlpha, dstColor1, dstColor2, dstColor3;
                    byte srcAlpha, srcColor1, srcColor2, srcColor3;
                    // Shifting a signed int right keeps its sign bit, and the 0xff mask drops the
                    // extra bits, so an alpha of 128 or more still reads as 128..255.
                    srcAlpha = (byte)((source[sourceOffset + i] >> 24) & 0xff);
                    srcColor1 = (byte)((source[sourceOffset + i] >> 16) & 0xff);
                    srcColor2 = (byte)((source[sourceOffset + i] >> 8) & 0xff);
                    srcColor3 = (byte)((source[sourceOffset + i]) & 0xff);

                    // Coverage 255 is full coverage, so alpha is kept as read. Only alpha is
                    // scaled in this class; the colour bytes are blended as read.
                    if (coverage[coverageOffset + i] < 255)
                    {
                        // (a * c + 255) >> 8 approximates a * c / 255. For example, alpha 200 with
                        // coverage 128 gives (25600 + 255) >> 8 = 100. With a and c both at least
                        // 1 the sum is at least 256, so a nonzero alpha never scales down to 0.
                        srcAlpha = (byte)((srcAlpha * coverage[coverageOffset + i] + 255) >> 8);
                    }
                    // This is 0 only when the source alpha itself was 0, and in that case the
                    // destination pixel stays as it was.
                    if (srcAlpha != 0)
                    {
                        // get backdrop alpha
                        dstAlpha = (byte)(((destination[destinationOffset + i] >> 24) & 0xff));
                        // get backdrop color
                        dstColor1 = (byte)((destination[destinationOffset + i] >> 16) & 0xff);
                        dstColor2 = (byte)((destination[destinationOffset + i] >> 8) & 0xff);
                        dstColor3 = (byte)((destination[destinationOffset + i]) & 0xff);

                        // The inverse alphas weight the part of each layer the other does not
                        // cover: source colour where the backdrop is transparent, and backdrop
                        // colour where the source is.
                        byte invDstAlpha = (byte)(255 - dstAlpha);
                        byte invSrcAlpha = (byte)(255 - srcAlpha);
                        // alphaProduct is As*Ab on the 0..65025 scale, the same scale as the other
                        // products in the sums, so each channel sum needs only one right shift by
                        // 8.
                        int alphaProduct = srcAlpha * dstAlpha;
                        // Per channel: if 2*Cs < As the multiply branch 2*Cs*Cb is used, otherwise
                        // the screen branch As*Ab - 2*(Ab-Cb)*(As-Cs). Either branch adds
                        // Cs*(255-Ab) + Cb*(255-As), and only the second branch adds 255 before
                        // the shift. With both alphas at 255, Cs 64 over Cb 200 gives 25600 >> 8 =
                        // 100, and Cs 192 over Cb 100 gives (65025 - 19530 + 255) >> 8 = 178.
                        dstColor1 = (byte)((2 * srcColor1 < srcAlpha ? 2 * srcColor1 * dstColor1 + srcColor1 * invDstAlpha + dstColor1 * invSrcAlpha : alphaProduct - 2 * (dstAlpha - dstColor1) * (srcAlpha - srcColor1) + srcColor1 * invDstAlpha + dstColor1 * invSrcAlpha + 255) >> 8);
                        dstColor2 = (byte)((2 * srcColor2 < srcAlpha ? 2 * srcColor2 * dstColor2 + srcColor2 * invDstAlpha + dstColor2 * invSrcAlpha : alphaProduct - 2 * (dstAlpha - dstColor2) * (srcAlpha - srcColor2) + srcColor2 * invDstAlpha + dstColor2 * invSrcAlpha + 255) >> 8);
                        dstColor3 = (byte)((2 * srcColor3 < srcAlpha ? 2 * srcColor3 * dstColor3 + srcColor3 * invDstAlpha + dstColor3 * invSrcAlpha : alphaProduct - 2 * (dstAlpha - dstColor3) * (srcAlpha - srcColor3) + srcColor3 * invDstAlpha + dstColor3 * invSrcAlpha + 255) >> 8);
                        // Union of the alphas, As + Ab - As*Ab/255: 128 over 255 gives 128 + 255 -
                        // 128 = 255, and 128 over 0 gives 128. It runs after the three channels
                        // because they still need the old backdrop alpha.
                        dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 255) >> 8));
                        //result alpha = as + ab - as*ab
                        destination[destinationOffset + i] = (dstAlpha << 24) + (dstColor1 << 16) + (dstColor2 << 8) + dstColor3;
                    }
                }
            }
        }
        /// <summary>
        /// One packed colour, color, is used for every pixel, with coverage read at
        /// coverage[coverageOffset + i].
        /// </summary>
        internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
            // The same blend as the packed per-pixel overload, but every pixel takes its colour
            // from the one packed value color.
            int i;
            for (i = 0; i < count; i++)
            {
                if (coverage[coverageOffset + i] != 0)
                {
                    byte dstAlpha, dstColor1, dstColor2, dstColor3;
                    byte srcAlpha, srcColor1, srcColor2, srcColor3;
                    // color is unpacked again for each pixel because the coverage step overwrites
                    // srcAlpha; the unpacked values are otherwise the same for every pixel.
                    srcAlpha = (byte)((color >> 24) & 0xff);
                    srcColor1 = (byte)((color >> 16) & 0xff);
                    srcColor2 = (byte)((color >> 8) & 0xff);
                    srcColor3 = (byte)((color) & 0xff);
                    if (coverage[coverageOffset + i] < 255)
                    {
                        // Same 255-based scaling as the per-pixel form: coverage 64 on alpha 255
                        // gives (16320 + 255) >> 8 = 64.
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
                        int alphaProduct = srcAlpha * dstAlpha;
                        // Same hard-light branch choice and sums as the per-pixel form, using the
                        // fixed colour channels against each backdrop pixel.
                        dstColor1 = (byte)((2 * srcColor1 < srcAlpha ? 2 * srcColor1 * dstColor1 + srcColor1 * invDstAlpha + dstColor1 * invSrcAlpha : alphaProduct - 2 * (dstAlpha - dstColor1) * (srcAlpha - srcColor1) + srcColor1 * invDstAlpha + dstColor1 * invSrcAlpha + 255) >> 8);
                        dstColor2 = (byte)((2 * srcColor2 < srcAlpha ? 2 * srcColor2 * dstColor2 + srcColor2 * invDstAlpha + dstColor2 * invSrcAlpha : alphaProduct - 2 * (dstAlpha - dstColor2) * (srcAlpha - srcColor2) + srcColor2 * invDstAlpha + dstColor2 * invSrcAlpha + 255) >> 8);
                        dstColor3 = (byte)((2 * srcColor3 < srcAlpha ? 2 * srcColor3 * dstColor3 + srcColor3 * invDstAlpha + dstColor3 * invSrcAlpha : alphaProduct - 2 * (dstAlpha - dstColor3) * (srcAlpha - srcColor3) + srcColor3 * invDstAlpha + dstColor3 * invSrcAlpha + 255) >> 8);
                        dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 255) >> 8));
                        // An alpha of 128 or more shifted into bits 24-31 gives a negative int.
                        // The unpacking above masks each byte, so the pixel reads back the same.
                        destination[destinationOffset + i] = (dstAlpha << 24) + (dstColor1 << 16) + (dstColor2 << 8) + dstColor3;
                    }
                }
            }
        }

        /// <summary>
        /// Byte-buffer form: source and destination both use 4 bytes per pixel in the order
        /// colour1, colour2, colour3, alpha, so pixel i starts at offset + 4 * i. Coverage stays at
        /// coverageOffset + i.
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
                    // In this layout alpha is the fourth byte, unlike the packed int forms, where
                    // alpha is the top byte.
                    srcColor1 = source[sourceOffset + 4 * i];
                    srcColor2 = source[sourceOffset + 4 * i + 1];
                    srcColor3 = source[sourceOffset + 4 * i + 2];
                    srcAlpha = source[sourceOffset + 4 * i + 3];

                    if (coverage[coverageOffset + i] < 255)
                    {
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

                        byte invDstAlpha = (byte)(255 - dstAlpha);
                        byte invSrcAlpha = (byte)(255 - srcAlpha);
                        int alphaProduct = srcAlpha * dstAlpha;
                        // Same hard-light channel formula as the packed forms; only where the
                        // result is stored differs.
                        dstColor1 = (byte)((2 * srcColor1 < srcAlpha ? 2 * srcColor1 * dstColor1 + srcColor1 * invDstAlpha + dstColor1 * invSrcAlpha : alphaProduct - 2 * (dstAlpha - dstColor1) * (srcAlpha - srcColor1) + srcColor1 * invDstAlpha + dstColor1 * invSrcAlpha + 255) >> 8);
                        dstColor2 = (byte)((2 * srcColor2 < srcAlpha ? 2 * srcColor2 * dstColor2 + srcColor2 * invDstAlpha + dstColor2 * invSrcAlpha : alphaProduct - 2 * (dstAlpha - dstColor2) * (srcAlpha - srcColor2) + srcColor2 * invDstAlpha + dstColor2 * invSrcAlpha + 255) >> 8);
                        dstColor3 = (byte)((2 * srcColor3 < srcAlpha ? 2 * srcColor3 * dstColor3 + srcColor3 * invDstAlpha + dstColor3 * invSrcAlpha : alphaProduct - 2 * (dstAlpha - dstColor3) * (srcAlpha - srcColor3) + srcColor3 * invDstAlpha + dstColor3 * invSrcAlpha + 255) >> 8);
                        dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 255) >> 8));
                        //result alpha = as + ab - as*ab
                        destination[destinationOffset + 4 * i] = dstColor1;
                        destination[destinationOffset + 4 * i + 1] = dstColor2;
                        destination[destinationOffset + 4 * i + 2] = dstColor3;
                        // Alpha is written last. The channels above were computed with the
                        // backdrop alpha that was read before it changed.
                        destination[destinationOffset + 4 * i + 3] = dstAlpha;
                    }
                }
            }
        }

        /// <summary>
        /// Single-colour form of the 4-byte layout: color is packed with alpha in bits 24-31 and
        /// colour1..3 below it, while the destination keeps the colour1, colour2, colour3, alpha
        /// byte order.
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
                    // Unpacking sends colour1 from bits 16-23 to byte 0 of the destination pixel,
                    // so the packed colour and the byte pixel line up channel for channel.
                    srcAlpha = (byte)((color >> 24) & 0xff);
                    srcColor1 = (byte)((color >> 16) & 0xff);
                    srcColor2 = (byte)((color >> 8) & 0xff);
                    srcColor3 = (byte)((color) & 0xff);
                    if (coverage[coverageOffset + i] < 255)
                    {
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

                        byte invDstAlpha = (byte)(255 - dstAlpha);
                        byte invSrcAlpha = (byte)(255 - srcAlpha);
                        int alphaProduct = srcAlpha * dstAlpha;
                        dstColor1 = (byte)((2 * srcColor1 < srcAlpha ? 2 * srcColor1 * dstColor1 + srcColor1 * invDstAlpha + dstColor1 * invSrcAlpha : alphaProduct - 2 * (dstAlpha - dstColor1) * (srcAlpha - srcColor1) + srcColor1 * invDstAlpha + dstColor1 * invSrcAlpha + 255) >> 8);
                        dstColor2 = (byte)((2 * srcColor2 < srcAlpha ? 2 * srcColor2 * dstColor2 + srcColor2 * invDstAlpha + dstColor2 * invSrcAlpha : alphaProduct - 2 * (dstAlpha - dstColor2) * (srcAlpha - srcColor2) + srcColor2 * invDstAlpha + dstColor2 * invSrcAlpha + 255) >> 8);
                        dstColor3 = (byte)((2 * srcColor3 < srcAlpha ? 2 * srcColor3 * dstColor3 + srcColor3 * invDstAlpha + dstColor3 * invSrcAlpha : alphaProduct - 2 * (dstAlpha - dstColor3) * (srcAlpha - srcColor3) + srcColor3 * invDstAlpha + dstColor3 * invSrcAlpha + 255) >> 8);
                        dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 255) >> 8));
                        //result alpha = as + ab - as*ab
                        destination[destinationOffset + 4 * i] = dstColor1;
                        destination[destinationOffset + 4 * i + 1] = dstColor2;
                        destination[destinationOffset + 4 * i + 2] = dstColor3;
                        destination[destinationOffset + 4 * i + 3] = dstAlpha;
                    }
                }
            }
        }

        /// <summary>
        /// RGB24 destination: 3 bytes per pixel with no alpha. The source keeps 4 bytes per pixel
        /// with alpha last, so the two arrays advance at different strides.
        /// </summary>
        internal override void BlendRgb24Row(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            int i;
            // With backdrop alpha fixed at 255, invDstAlpha is 0, so the Cs*(255-Ab) term drops
            // out and alphaProduct is As*255.
            byte dstAlpha = 255; // opaque backdrop
            for (i = 0; i < count; i++)
            {
                if (coverage[coverageOffset + i] != 0)
                {
                    byte dstColor1, dstColor2, dstColor3;
                    byte srcAlpha, srcColor1, srcColor2, srcColor3;
                    srcColor1 = source[sourceOffset + 4 * i];
                    srcColor2 = source[sourceOffset + 4 * i + 1];
                    srcColor3 = source[sourceOffset + 4 * i + 2];
                    srcAlpha = source[sourceOffset + 4 * i + 3];

                    if (coverage[coverageOffset + i] < 255)
                    {
                        srcAlpha = (byte)((srcAlpha * coverage[coverageOffset + i] + 255) >> 8);
                    }
                    if (srcAlpha != 0)
                    {
                        // get backdrop color
                        dstColor1 = destination[destinationOffset + 3 * i];
                        dstColor2 = destination[destinationOffset + 3 * i + 1];
                        dstColor3 = destination[destinationOffset + 3 * i + 2];

                        byte invDstAlpha = (byte)(255 - dstAlpha);
                        byte invSrcAlpha = (byte)(255 - srcAlpha);
                        int alphaProduct = srcAlpha * dstAlpha;
                        dstColor1 = (byte)((2 * srcColor1 < srcAlpha ? 2 * srcColor1 * dstColor1 + srcColor1 * invDstAlpha + dstColor1 * invSrcAlpha : alphaProduct - 2 * (dstAlpha - dstColor1) * (srcAlpha - srcColor1) + srcColor1 * invDstAlpha + dstColor1 * invSrcAlpha + 255) >> 8);
                        dstColor2 = (byte)((2 * srcColor2 < srcAlpha ? 2 * srcColor2 * dstColor2 + srcColor2 * invDstAlpha + dstColor2 * invSrcAlpha : alphaProduct - 2 * (dstAlpha - dstColor2) * (srcAlpha - srcColor2) + srcColor2 * invDstAlpha + dstColor2 * invSrcAlpha + 255) >> 8);
                        dstColor3 = (byte)((2 * srcColor3 < srcAlpha ? 2 * srcColor3 * dstColor3 + srcColor3 * invDstAlpha + dstColor3 * invSrcAlpha : alphaProduct - 2 * (dstAlpha - dstColor3) * (srcAlpha - srcColor3) + srcColor3 * invDstAlpha + dstColor3 * invSrcAlpha + 255) >> 8);
                        // No alpha is stored. The union of any As with Ab = 255 works out to 255,
                        // so the backdrop stays opaque.
                        destination[destinationOffset + 3 * i] = dstColor1;
                        destination[destinationOffset + 3 * i + 1] = dstColor2;
                        destination[destinationOffset + 3 * i + 2] = dstColor3;
                    }
                }
            }
        }
        /// <summary>
        /// Single-colour RGB24 form: color holds alpha in bits 24-31 and the three colours below
        /// it, and they are blended into bytes 0, 1 and 2 of each 3-byte destination pixel.
        /// </summary>
        internal override void BlendRgb24Row(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
            int i;
            byte dstAlpha = 255; // opaque backdrop
            for (i = 0; i < count; i++)
            {
                if (coverage[coverageOffset + i] != 0)
                {
                    byte dstColor1, dstColor2, dstColor3;
                    byte srcAlpha, srcColor1, srcColor2, srcColor3;
                    srcAlpha = (byte)((color >> 24) & 0xff);
                    srcColor1 = (byte)((color >> 16) & 0xff);
                    srcColor2 = (byte)((color >> 8) & 0xff);
                    srcColor3 = (byte)((color) & 0xff);
                    if (coverage[coverageOffset + i] < 255)
                    {
                        srcAlpha = (byte)((srcAlpha * coverage[coverageOffset + i] + 255) >> 8);
                    }
                    if (srcAlpha != 0)
                    {
                        // get backdrop color
                        dstColor1 = destination[destinationOffset + 3 * i];
                        dstColor2 = destination[destinationOffset + 3 * i + 1];
                        dstColor3 = destination[destinationOffset + 3 * i + 2];

                        byte invDstAlpha = (byte)(255 - dstAlpha);
                        byte invSrcAlpha = (byte)(255 - srcAlpha);
                        int alphaProduct = srcAlpha * dstAlpha;
                        // With Ab fixed at 255 and As at 255, Cs 192 over Cb 100 takes the second
                        // branch: (65025 - 2*155*63 + 0 + 0 + 255) >> 8 = 178.
                        dstColor1 = (byte)((2 * srcColor1 < srcAlpha ? 2 * srcColor1 * dstColor1 + srcColor1 * invDstAlpha + dstColor1 * invSrcAlpha : alphaProduct - 2 * (dstAlpha - dstColor1) * (srcAlpha - srcColor1) + srcColor1 * invDstAlpha + dstColor1 * invSrcAlpha + 255) >> 8);
                        dstColor2 = (byte)((2 * srcColor2 < srcAlpha ? 2 * srcColor2 * dstColor2 + srcColor2 * invDstAlpha + dstColor2 * invSrcAlpha : alphaProduct - 2 * (dstAlpha - dstColor2) * (srcAlpha - srcColor2) + srcColor2 * invDstAlpha + dstColor2 * invSrcAlpha + 255) >> 8);
                        dstColor3 = (byte)((2 * srcColor3 < srcAlpha ? 2 * srcColor3 * dstColor3 + srcColor3 * invDstAlpha + dstColor3 * invSrcAlpha : alphaProduct - 2 * (dstAlpha - dstColor3) * (srcAlpha - srcColor3) + srcColor3 * invDstAlpha + dstColor3 * invSrcAlpha + 255) >> 8);
                        destination[destinationOffset + 3 * i] = dstColor1;
                        destination[destinationOffset + 3 * i + 1] = dstColor2;
                        destination[destinationOffset + 3 * i + 2] = dstColor3;
                    }
                }
            }
        }

        /// <summary>
        /// Gray form: source pixels are 2 bytes (gray, then alpha), and destination pixels are one
        /// gray byte over an implied opaque backdrop.
        /// </summary>
        internal override void BlendGray8Row(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            int i;
            byte dstAlpha = 255; // opaque backdrop
            for (i = 0; i < count; i++)
            {
                if (coverage[coverageOffset + i] != 0)
                {
                    byte dstColor;
                    byte srcColor, srcAlpha;
                    srcColor = source[sourceOffset + 2 * i];
                    srcAlpha = source[sourceOffset + 2 * i + 1];

                    if (coverage[coverageOffset + i] < 255)
                    {
                        srcAlpha = (byte)((srcAlpha * coverage[coverageOffset + i] + 255) >> 8);
                    }
                    if (srcAlpha != 0)
                    {
                        // get backdrop color
                        dstColor = destination[destinationOffset + i];

                        byte invDstAlpha = (byte)(255 - dstAlpha);
                        byte invSrcAlpha = (byte)(255 - srcAlpha);
                        int alphaProduct = srcAlpha * dstAlpha;
                        // Single-channel version of the hard-light formula. With both alphas at
                        // 255, Cs 64 over Cb 200 takes the first branch and gives 25600 >> 8 =
                        // 100.
                        dstColor = (byte)((2 * srcColor < srcAlpha ? 2 * srcColor * dstColor + srcColor * invDstAlpha + dstColor * invSrcAlpha : alphaProduct - 2 * (dstAlpha - dstColor) * (srcAlpha - srcColor) + srcColor * invDstAlpha + dstColor * invSrcAlpha + 255) >> 8);

                        destination[destinationOffset + i] = dstColor;
                    }
                }
            }
        }

        /// <summary>
        /// color is packed with gray in bits 0-7 and alpha in bits 8-15; any higher bits are
        /// ignored.
        /// </summary>
        internal override void BlendGray8Row(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
            int i;
            byte dstAlpha = 255; // opaque backdrop
            for (i = 0; i < count; i++)
            {
                if (coverage[coverageOffset + i] != 0)
                {
                    byte dstColor;
                    byte srcAlpha, srcColor;
                    // Alpha comes from bits 8-15 here, not from the top byte used by the 32-bit
                    // forms.
                    srcAlpha = (byte)((color >> 8) & 0xff);
                    srcColor = (byte)((color) & 0xff);
                    if (coverage[coverageOffset + i] < 255)
                    {
                        srcAlpha = (byte)((srcAlpha * coverage[coverageOffset + i] + 255) >> 8);
                    }
                    if (srcAlpha != 0)
                    {
                        // get backdrop color
                        dstColor = destination[destinationOffset + i];

                        byte invDstAlpha = (byte)(255 - dstAlpha);
                        byte invSrcAlpha = (byte)(255 - srcAlpha);
                        int alphaProduct = srcAlpha * dstAlpha;
                        dstColor = (byte)((2 * srcColor < srcAlpha ? 2 * srcColor * dstColor + srcColor * invDstAlpha + dstColor * invSrcAlpha : alphaProduct - 2 * (dstAlpha - dstColor) * (srcAlpha - srcColor) + srcColor * invDstAlpha + dstColor * invSrcAlpha + 255) >> 8);

                        // Only the gray byte is written; this layout keeps no alpha.
                        destination[destinationOffset + i] = dstColor;
                    }
                }
            }
        }
    }
}
