/*
 * Blends rows with the premultiplied exclusion formula. Each channel becomes s·Da + d·Sa − 2·s·d +
 * s·(1 − Da) + d·(1 − Sa) in 255² units, brought back to a byte with + 0xff and >> 8, and alpha is
 * the union Sa + Da − Sa·Da. Pixels with zero coverage, or zero coverage-scaled source alpha, are
 * skipped. The int overload handles packed ARGB and the byte overload R, G, B, A quadruples, with
 * the same arithmetic.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    internal class SolutionEventArgs : ConfigManager
    {
        public SolutionEventArgs()
        {
        }

        internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte sourceAlpha, destinationAlpha, sourceRed, sourceGreen, sourceBlue, destinationRed, destinationGreen, destinationBlue;
            int i;

            for (i = 0; i < count; i++)
            {
                #region mask

                // Zero coverage leaves the destination pixel as it was.
                if (coverage[coverageOffset + i] != 0)
                {
                    #endregion

                    #region shape

                    // Masking with 0xff after each shift removes sign bits from packed ints whose
                    // alpha is 128 or more.
                    sourceAlpha = (byte)((source[sourceOffset + i] >> 24) & 0xff);
                    sourceRed = (byte)((source[sourceOffset + i] >> 16) & 0xff);
                    sourceGreen = (byte)((source[sourceOffset + i] >> 8) & 0xff);
                    sourceBlue = (byte)((source[sourceOffset + i]) & 0xff);

                    // Partial coverage scales all four source channels by (c·cov + 255) >> 8; for
                    // example, c = 200 at cov = 128 gives 100.
                    if (coverage[coverageOffset + i] < 0xff)
                    {
                        sourceRed = (byte)((sourceRed * coverage[coverageOffset + i] + 0xff) >> 8);
                        sourceGreen = (byte)((sourceGreen * coverage[coverageOffset + i] + 0xff) >> 8);
                        sourceBlue = (byte)((sourceBlue * coverage[coverageOffset + i] + 0xff) >> 8);
                        sourceAlpha = (byte)((sourceAlpha * coverage[coverageOffset + i] + 0xff) >> 8);
                    }

                    // A scaled source alpha of zero paints nothing, so the destination is not
                    // read.
                    if (sourceAlpha != 0)
                    {
                        destinationAlpha = (byte)((destination[destinationOffset + i] >> 24) & 0xff);
                        destinationRed = (byte)((destination[destinationOffset + i] >> 16) & 0xff);
                        destinationGreen = (byte)((destination[destinationOffset + i] >> 8) & 0xff);
                        destinationBlue = (byte)((destination[destinationOffset + i]) & 0xff);

                        // backdropAlpha is 255 − Da and sourceBackdropAlpha is 255 − Sa, the
                        // weights for single-coverage parts.
                        byte backdropAlpha = (byte)(0xff - destinationAlpha);
                        byte sourceBackdropAlpha = (byte)(0xff - sourceAlpha);
                        // The terms reduce to 255·s + 255·d − 2·s·d, because the Da and Sa
                        // products cancel. With both pixels opaque, s = 200 and d = 100: 51000 +
                        // 25500 − 40000 + 255 = 36755, and >> 8 gives 143. With d = 0 the sum is
                        // 255·s, so s comes back unchanged.
                        destinationBlue = (byte)((sourceBlue * destinationAlpha + destinationBlue * sourceAlpha - 2 * sourceBlue * destinationBlue + (sourceBlue * backdropAlpha + destinationBlue * sourceBackdropAlpha) + 0xff) >> 8);
                        destinationGreen = (byte)((sourceGreen * destinationAlpha + destinationGreen * sourceAlpha - 2 * sourceGreen * destinationGreen + (sourceGreen * backdropAlpha + destinationGreen * sourceBackdropAlpha) + 0xff) >> 8);
                        destinationRed = (byte)((sourceRed * destinationAlpha + destinationRed * sourceAlpha - 2 * sourceRed * destinationRed + (sourceRed * backdropAlpha + destinationRed * sourceBackdropAlpha) + 0xff) >> 8);

                        // Union alpha; an opaque pixel on either side gives 255.
                        destinationAlpha = (byte)(sourceAlpha + destinationAlpha - ((sourceAlpha * destinationAlpha + 0xff) >> 8));

                        // Repacked as A, R, G, B with + because each channel sits in its own byte.
                        destination[destinationOffset + i] = (destinationAlpha << 24) + (destinationRed << 16) + (destinationGreen << 8) + destinationBlue;
                    }

                    #endregion

                    #region mask

                }

                #endregion
            }
        }

        /// <summary>
        /// Byte overload: pixel i is R, G, B, A at offset + 4i, and coverage is one byte per pixel.
        /// </summary>
        internal override void Blend32BitRow(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte sourceAlpha, destinationAlpha, sourceRed, sourceGreen, sourceBlue, destinationRed, destinationGreen, destinationBlue;
            int i;

            for (i = 0; i < count; i++)
            {
                #region mask

                if (coverage[coverageOffset + i] != 0)
                {
                    #endregion

                    #region shape

                    sourceAlpha = source[sourceOffset + (i << 2) + 3];
                    sourceRed = source[sourceOffset + (i << 2)];
                    sourceGreen = source[sourceOffset + (i << 2) + 1];
                    sourceBlue = source[sourceOffset + (i << 2) + 2];

                    if (coverage[coverageOffset + i] < 0xff)
                    {
                        sourceRed = (byte)((sourceRed * coverage[coverageOffset + i] + 0xff) >> 8);
                        sourceGreen = (byte)((sourceGreen * coverage[coverageOffset + i] + 0xff) >> 8);
                        sourceBlue = (byte)((sourceBlue * coverage[coverageOffset + i] + 0xff) >> 8);
                        sourceAlpha = (byte)((sourceAlpha * coverage[coverageOffset + i] + 0xff) >> 8);
                    }

                    if (sourceAlpha != 0)
                    {
                        destinationRed = destination[destinationOffset + (i << 2)];
                        destinationGreen = destination[destinationOffset + (i << 2) + 1];
                        destinationBlue = destination[destinationOffset + (i << 2) + 2];
                        destinationAlpha = destination[destinationOffset + (i << 2) + 3];

                        byte backdropAlpha = (byte)(0xff - destinationAlpha);
                        byte sourceBackdropAlpha = (byte)(0xff - sourceAlpha);
                        // Same exclusion arithmetic per channel as the int overload.
                        destinationBlue = (byte)((sourceBlue * destinationAlpha + destinationBlue * sourceAlpha - 2 * sourceBlue * destinationBlue + (sourceBlue * backdropAlpha + destinationBlue * sourceBackdropAlpha) + 0xff) >> 8);
                        destinationGreen = (byte)((sourceGreen * destinationAlpha + destinationGreen * sourceAlpha - 2 * sourceGreen * destinationGreen + (sourceGreen * backdropAlpha + destinationGreen * sourceBackdropAlpha) + 0xff) >> 8);
                        destinationRed = (byte)((sourceRed * destinationAlpha + destinationRed * sourceAlpha - 2 * sourceRed * destinationRed + (sourceRed * backdropAlpha + destinationRed * sourceBackdropAlpha) + 0xff) >> 8);

                        destinationAlpha = (byte)(sourceAlpha + destinationAlpha - ((sourceAlpha * destinationAlpha + 0xff) >> 8));

                        // Stored back in R, G, B, A order.
                        destination[destinationOffset + (i << 2)] = destinationRed;
                        destination[destinationOffset + (i << 2) + 1] = destinationGreen;
                        destination[destinationOffset + (i << 2) + 2] = destinationBlue;
                        destination[destinationOffset + (i << 2) + 3] = destinationAlpha;
                    }

                    #endregion

                    #region mask

                }

                #endregion
            }
        }
    }
}
