namespace Mivoza.Pdf.Render.NETStandard
{
    /// <summary>
    /// Exclusion blend: each channel becomes s + d - 2*s*d/255, and alpha becomes the union as + ab
    /// - as*ab/255. Pixels with zero coverage, or zero source alpha after scaling, are left as they
    /// were.
    /// </summary>
    internal class ViewTree : ConfigSerializer
    {
        public ViewTree()
        {
        }

        /// <summary>
        /// Packed row form. Source pixel i is at previousValues[handlerLength + i], coverage at
        /// outputCache[nextColor + i], and the destination at addressPosition[activeWrapper + i].
        /// Alpha is in bits 24-31 and colour3 in bits 0-7.
        /// </summary>
        internal override void Blend32BitRow(int[] addressPosition, int activeWrapper, int activeSyncObject, int[] previousValues, int handlerLength, byte[] outputCache, int nextColor)
        {
            int i;
            byte dstAlpha, dstColor1, dstColor2, dstColor3;
            byte srcAlpha, srcColor1, srcColor2, srcColor3;
            for (i = 0; i < activeSyncObject; i++)
            {
                if (outputCache[nextColor + i] != 0)
                {
                    // The mask after each shift is required because >> on an int fills with the
                    // sign bit when alpha is 128 or more.
                    srcAlpha = (byte)((previousValues[handlerLength + i] >> 24) & 0xff);
                    srcColor1 = (byte)((previousValues[handlerLength + i] >> 16) & 0xff);
                    srcColor2 = (byte)((previousValues[handlerLength + i] >> 8) & 0xff);
                    srcColor3 = (byte)((previousValues[handlerLength + i]) & 0xff);

                    // Skipping at 255 gives the same result as scaling, since (s*255 + 255) >> 8
                    // equals s for every byte s.
                    if (outputCache[nextColor + i] < 255)
                    {
                        // All four values are scaled so the source stays premultiplied, rounding
                        // up. Alpha 200 at coverage 128 becomes (25600 + 255) >> 8 = 100.
                        srcColor1 = (byte)((srcColor1 * outputCache[nextColor + i] + 255) >> 8);
                        srcColor2 = (byte)((srcColor2 * outputCache[nextColor + i] + 255) >> 8);
                        srcColor3 = (byte)((srcColor3 * outputCache[nextColor + i] + 255) >> 8);
                        srcAlpha = (byte)((srcAlpha * outputCache[nextColor + i] + 255) >> 8);
                    }
                    // Rounding up keeps any nonzero product at least 1, so this test only drops
                    // pixels whose source alpha was 0.
                    if (srcAlpha != 0)
                    {
                        // get backdrop alpha
                        dstAlpha = (byte)(((addressPosition[activeWrapper + i] >> 24) & 0xff));
                        // get backdrop color
                        dstColor1 = (byte)((addressPosition[activeWrapper + i] >> 16) & 0xff);
                        dstColor2 = (byte)((addressPosition[activeWrapper + i] >> 8) & 0xff);
                        dstColor3 = (byte)((addressPosition[activeWrapper + i]) & 0xff);

                        // These complements weight the part of each layer that the other does not
                        // cover.
                        byte invDstAlpha = (byte)(255 - dstAlpha);
                        byte invSrcAlpha = (byte)(255 - srcAlpha);
                        // The alpha terms cancel: s*ab + s*(255 - ab) = 255*s, and likewise for d.
                        // That leaves (s*(255 - d) + d*(255 - s) + 255) >> 8, whose numerator lies
                        // between 0 and 65025, so the result always fits a byte. Example, s = d =
                        // 128: (32640 + 32640 - 32768 + 255) >> 8 = 127.
                        dstColor1 = (byte)((srcColor1 * dstAlpha + dstColor1 * srcAlpha - 2 * srcColor1 * dstColor1 + srcColor1 * invDstAlpha + dstColor1 * invSrcAlpha + 255) >> 8);
                        dstColor2 = (byte)((srcColor2 * dstAlpha + dstColor2 * srcAlpha - 2 * srcColor2 * dstColor2 + srcColor2 * invDstAlpha + dstColor2 * invSrcAlpha + 255) >> 8);
                        dstColor3 = (byte)((srcColor3 * dstAlpha + dstColor3 * srcAlpha - 2 * srcColor3 * dstColor3 + srcColor3 * invDstAlpha + dstColor3 * invSrcAlpha + 255) >> 8);
                        // This must follow the colour lines, which still need the old backdrop
                        // alpha. Example: 128 and 128 give 256 - 64 = 192.
                        dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 255) >> 8));

                        // Here + gives the same bits as |, since each field is at most 255.
                        addressPosition[activeWrapper + i] = (dstAlpha << 24) + (dstColor1 << 16) + (dstColor2 << 8) + dstColor3;
                    }
                }
            }
        }
        /// <summary>
        /// One packed colour, previousValues, is used for every pixel; only the coverage byte at
        /// handlerLength[outputCache + i] varies.
        /// </summary>
        internal override void Blend32BitRow(int[] addressPosition, int activeWrapper, int activeSyncObject, int previousValues, byte[] handlerLength, int outputCache)
        {
            int i;
            byte dstAlpha, dstColor1, dstColor2, dstColor3;
            byte srcAlpha, srcColor1, srcColor2, srcColor3;
            for (i = 0; i < activeSyncObject; i++)
            {
                if (handlerLength[outputCache + i] != 0)
                {
                    srcAlpha = (byte)((previousValues >> 24) & 0xff);
                    srcColor1 = (byte)((previousValues >> 16) & 0xff);
                    srcColor2 = (byte)((previousValues >> 8) & 0xff);
                    srcColor3 = (byte)((previousValues) & 0xff);
                    if (handlerLength[outputCache + i] < 255)
                    {
                        srcColor1 = (byte)((srcColor1 * handlerLength[outputCache + i] + 255) >> 8);
                        srcColor2 = (byte)((srcColor2 * handlerLength[outputCache + i] + 255) >> 8);
                        srcColor3 = (byte)((srcColor3 * handlerLength[outputCache + i] + 255) >> 8);
                        srcAlpha = (byte)((srcAlpha * handlerLength[outputCache + i] + 255) >> 8);
                    }
                    if (srcAlpha != 0)
                    {
                        dstAlpha = (byte)((addressPosition[activeWrapper + i] >> 24) & 0xff);
                        dstColor1 = (byte)((addressPosition[activeWrapper + i] >> 16) & 0xff);
                        dstColor2 = (byte)((addressPosition[activeWrapper + i] >> 8) & 0xff);
                        dstColor3 = (byte)((addressPosition[activeWrapper + i]) & 0xff);

                        byte invDstAlpha = (byte)(255 - dstAlpha);
                        byte invSrcAlpha = (byte)(255 - srcAlpha);
                        dstColor1 = (byte)((srcColor1 * dstAlpha + dstColor1 * srcAlpha - 2 * srcColor1 * dstColor1 + srcColor1 * invDstAlpha + dstColor1 * invSrcAlpha + 255) >> 8);
                        dstColor2 = (byte)((srcColor2 * dstAlpha + dstColor2 * srcAlpha - 2 * srcColor2 * dstColor2 + srcColor2 * invDstAlpha + dstColor2 * invSrcAlpha + 255) >> 8);
                        dstColor3 = (byte)((srcColor3 * dstAlpha + dstColor3 * srcAlpha - 2 * srcColor3 * dstColor3 + srcColor3 * invDstAlpha + dstColor3 * invSrcAlpha + 255) >> 8);
                        dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 255) >> 8));

                        addressPosition[activeWrapper + i] = (dstAlpha << 24) + (dstColor1 << 16) + (dstColor2 << 8) + dstColor3;
                    }
                }
            }
        }

        /// <summary>
        /// Byte-buffer form with 4 bytes per pixel, colour1, colour2, colour3 then alpha, for both
        /// source and destination. Coverage is one byte per pixel.
        /// </summary>
        internal override void Blend32BitRow(byte[] addressPosition, int activeWrapper, int activeSyncObject, byte[] previousValues, int handlerLength, byte[] outputCache, int nextColor)
        {
            int i;
            byte dstAlpha, dstColor1, dstColor2, dstColor3;
            byte srcAlpha, srcColor1, srcColor2, srcColor3;
            for (i = 0; i < activeSyncObject; i++)
            {
                if (outputCache[nextColor + i] != 0)
                {
                    srcColor1 = previousValues[handlerLength + 4 * i];
                    srcColor2 = previousValues[handlerLength + 4 * i + 1];
                    srcColor3 = previousValues[handlerLength + 4 * i + 2];
                    srcAlpha = previousValues[handlerLength + 4 * i + 3];

                    if (outputCache[nextColor + i] < 255)
                    {
                        srcColor1 = (byte)((srcColor1 * outputCache[nextColor + i] + 255) >> 8);
                        srcColor2 = (byte)((srcColor2 * outputCache[nextColor + i] + 255) >> 8);
                        srcColor3 = (byte)((srcColor3 * outputCache[nextColor + i] + 255) >> 8);
                        srcAlpha = (byte)((srcAlpha * outputCache[nextColor + i] + 255) >> 8);
                    }
                    if (srcAlpha != 0)
                    {
                        dstColor1 = addressPosition[activeWrapper + 4 * i];
                        dstColor2 = addressPosition[activeWrapper + 4 * i + 1];
                        dstColor3 = addressPosition[activeWrapper + 4 * i + 2];
                        dstAlpha = addressPosition[activeWrapper + 4 * i + 3];

                        byte invDstAlpha = (byte)(255 - dstAlpha);
                        byte invSrcAlpha = (byte)(255 - srcAlpha);
                        dstColor1 = (byte)((srcColor1 * dstAlpha + dstColor1 * srcAlpha - 2 * srcColor1 * dstColor1 + srcColor1 * invDstAlpha + dstColor1 * invSrcAlpha + 255) >> 8);
                        dstColor2 = (byte)((srcColor2 * dstAlpha + dstColor2 * srcAlpha - 2 * srcColor2 * dstColor2 + srcColor2 * invDstAlpha + dstColor2 * invSrcAlpha + 255) >> 8);
                        dstColor3 = (byte)((srcColor3 * dstAlpha + dstColor3 * srcAlpha - 2 * srcColor3 * dstColor3 + srcColor3 * invDstAlpha + dstColor3 * invSrcAlpha + 255) >> 8);
                        dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 255) >> 8));

                        // Alpha is written back to the fourth byte, where it was read from.
                        addressPosition[activeWrapper + 4 * i] = dstColor1;
                        addressPosition[activeWrapper + 4 * i + 1] = dstColor2;
                        addressPosition[activeWrapper + 4 * i + 2] = dstColor3;
                        addressPosition[activeWrapper + 4 * i + 3] = dstAlpha;
                    }
                }
            }
        }

        /// <summary>
        /// Solid packed colour onto a 4-byte destination. The source has alpha in bits 24-31, and
        /// the destination has it in the last byte of each pixel.
        /// </summary>
        internal override void Blend32BitRow(byte[] addressPosition, int activeWrapper, int activeSyncObject, int previousValues, byte[] handlerLength, int outputCache)
        {
            int i;
            byte dstAlpha, dstColor1, dstColor2, dstColor3;
            byte srcAlpha, srcColor1, srcColor2, srcColor3;
            for (i = 0; i < activeSyncObject; i++)
            {
                if (handlerLength[outputCache + i] != 0)
                {
                    srcAlpha = (byte)((previousValues >> 24) & 0xff);
                    srcColor1 = (byte)((previousValues >> 16) & 0xff);
                    srcColor2 = (byte)((previousValues >> 8) & 0xff);
                    srcColor3 = (byte)((previousValues) & 0xff);

                    if (handlerLength[outputCache + i] < 255)
                    {
                        srcColor1 = (byte)((srcColor1 * handlerLength[outputCache + i] + 255) >> 8);
                        srcColor2 = (byte)((srcColor2 * handlerLength[outputCache + i] + 255) >> 8);
                        srcColor3 = (byte)((srcColor3 * handlerLength[outputCache + i] + 255) >> 8);
                        srcAlpha = (byte)((srcAlpha * handlerLength[outputCache + i] + 255) >> 8);
                    }
                    if (srcAlpha != 0)
                    {
                        dstColor1 = addressPosition[activeWrapper + 4 * i];
                        dstColor2 = addressPosition[activeWrapper + 4 * i + 1];
                        dstColor3 = addressPosition[activeWrapper + 4 * i + 2];
                        dstAlpha = addressPosition[activeWrapper + 4 * i + 3];

                        byte invDstAlpha = (byte)(255 - dstAlpha);
                        byte invSrcAlpha = (byte)(255 - srcAlpha);
                        dstColor1 = (byte)((srcColor1 * dstAlpha + dstColor1 * srcAlpha - 2 * srcColor1 * dstColor1 + srcColor1 * invDstAlpha + dstColor1 * invSrcAlpha + 255) >> 8);
                        dstColor2 = (byte)((srcColor2 * dstAlpha + dstColor2 * srcAlpha - 2 * srcColor2 * dstColor2 + srcColor2 * invDstAlpha + dstColor2 * invSrcAlpha + 255) >> 8);
                        dstColor3 = (byte)((srcColor3 * dstAlpha + dstColor3 * srcAlpha - 2 * srcColor3 * dstColor3 + srcColor3 * invDstAlpha + dstColor3 * invSrcAlpha + 255) >> 8);
                        dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 255) >> 8));

                        addressPosition[activeWrapper + 4 * i] = dstColor1;
                        addressPosition[activeWrapper + 4 * i + 1] = dstColor2;
                        addressPosition[activeWrapper + 4 * i + 2] = dstColor3;
                        addressPosition[activeWrapper + 4 * i + 3] = dstAlpha;
                    }
                }
            }
        }
    }
}
