/*
 * Composites one row of source pixels onto a destination row in place, with one coverage byte per
 * pixel. Each color channel uses the premultiplied difference formula s + d − 2·min(s·Da, d·Sa),
 * and alpha uses the union Sa + Da − Sa·Da. Both overloads run the same arithmetic: one reads
 * packed ARGB ints, the other reads four bytes per pixel in R, G, B, A order. A pixel is left
 * untouched where its coverage is zero or where the source alpha is zero after coverage scaling.
 */
using System;

namespace Mivoza.Pdf.Render.NetStandard
{
    internal class AssistantStream : ConfigManager
    {
        public AssistantStream()
        {
        }

        /// <summary>
        /// Pixel i of each span is source[sourceOffset + i], destination[destinationOffset + i] and
        /// coverage[coverageOffset + i], so every array must hold count entries past its offset.
        /// </summary>
        internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte sourceAlpha, destinationAlpha, sourceRed, sourceGreen, sourceBlue, destinationRed, destinationGreen, destinationBlue;
            int i;

            for (i = 0; i < count; i++)
            {
                #region mask

                // A zero coverage byte means the pixel lies outside the shape, so neither source
                // nor destination is read for it.
                if (coverage[coverageOffset + i] != 0)
                {
                    #endregion

                    #region shape

                    // The & 0xff after each shift discards the sign bits that >> copies down from
                    // a negative int, which is what an alpha of 128 or more produces.
                    sourceAlpha = (byte)((source[sourceOffset + i] >> 24) & 0xff);
                    sourceRed = (byte)((source[sourceOffset + i] >> 16) & 0xff);
                    sourceGreen = (byte)((source[sourceOffset + i] >> 8) & 0xff);
                    sourceBlue = (byte)((source[sourceOffset + i]) & 0xff);

                    // Partial coverage scales all four source channels alike, so color stays
                    // premultiplied by the reduced alpha. (c·cov + 255) >> 8 approximates
                    // c·cov/255; for example, c = 200 and cov = 128 give (25600 + 255) >> 8 = 100.
                    if (coverage[coverageOffset + i] < 0xff)
                    {
                        sourceRed = (byte)((sourceRed * coverage[coverageOffset + i] + 0xff) >> 8);
                        sourceGreen = (byte)((sourceGreen * coverage[coverageOffset + i] + 0xff) >> 8);
                        sourceBlue = (byte)((sourceBlue * coverage[coverageOffset + i] + 0xff) >> 8);
                        sourceAlpha = (byte)((sourceAlpha * coverage[coverageOffset + i] + 0xff) >> 8);
                    }

                    if (sourceAlpha != 0)
                    {
                        destinationAlpha = (byte)((destination[destinationOffset + i] >> 24) & 0xff);
                        destinationRed = (byte)((destination[destinationOffset + i] >> 16) & 0xff);
                        destinationGreen = (byte)((destination[destinationOffset + i] >> 8) & 0xff);
                        destinationBlue = (byte)((destination[destinationOffset + i]) & 0xff);

                        // Shift binds looser than +, so the subtracted term is (2·min + 255) >> 8.
                        // With both pixels opaque, s = 200 and d = 100: min(51000, 25500) = 25500,
                        // (51000 + 255) >> 8 = 200, and 200 + 100 − 200 = 100, the absolute
                        // difference.
                        destinationBlue = (byte)(sourceBlue + destinationBlue - ((2 * Math.Min(sourceBlue * destinationAlpha, destinationBlue * sourceAlpha)) + 0xff >> 8));
                        destinationGreen = (byte)(sourceGreen + destinationGreen - ((2 * Math.Min(sourceGreen * destinationAlpha, destinationGreen * sourceAlpha)) + 0xff >> 8));
                        destinationRed = (byte)(sourceRed + destinationRed - ((2 * Math.Min(sourceRed * destinationAlpha, destinationRed * sourceAlpha)) + 0xff >> 8));

                        // Union alpha: two opaque pixels give 255 + 255 − ((65025 + 255) >> 8) =
                        // 255.
                        destinationAlpha = (byte)(sourceAlpha + destinationAlpha - ((sourceAlpha * destinationAlpha + 0xff) >> 8));

                        // Repacking with + is exact because each channel sits in its own byte.
                        destination[destinationOffset + i] = (destinationAlpha << 24) + (destinationRed << 16) + (destinationGreen << 8) + destinationBlue;
                    }

                    #endregion

                    #region mask

                }

                #endregion
            }
        }

        /// <summary>
        /// Byte-buffer form: pixel i starts at offset + (i &lt;&lt; 2), that is offset + 4i.
        /// Coverage stays one byte per pixel, and results are written back in the same R, G, B, A
        /// order.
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

                        destinationBlue = (byte)(sourceBlue + destinationBlue - ((2 * Math.Min(sourceBlue * destinationAlpha, destinationBlue * sourceAlpha)) + 0xff >> 8));
                        destinationGreen = (byte)(sourceGreen + destinationGreen - ((2 * Math.Min(sourceGreen * destinationAlpha, destinationGreen * sourceAlpha)) + 0xff >> 8));
                        destinationRed = (byte)(sourceRed + destinationRed - ((2 * Math.Min(sourceRed * destinationAlpha, destinationRed * sourceAlpha)) + 0xff >> 8));

                        destinationAlpha = (byte)(sourceAlpha + destinationAlpha - ((sourceAlpha * destinationAlpha + 0xff) >> 8));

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
