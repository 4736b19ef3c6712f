/*
 * Composites source rows onto destination rows with the premultiplied darken formula. Each color
 * channel becomes min(s·Da, d·Sa) + s·(1 − Da) + d·(1 − Sa), and alpha becomes the union Sa + Da −
 * Sa·Da. Pixels are skipped where coverage is zero or where the coverage-scaled source alpha is
 * zero. The int overload works on packed ARGB and the byte overload on four bytes per pixel in R,
 * G, B, A order, with the same math.
 */
using System;

namespace Mivoza.Pdf.Render.NetStandard
{
    internal class ProcessContext : ConfigManager
    {
        public ProcessContext()
        {
        }

        internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte sourceAlpha, destinationAlpha, sourceRed, sourceGreen, sourceBlue, destinationRed, destinationGreen, destinationBlue;
            int i;

            for (i = 0; i < count; i++)
            {
                #region mask

                // Zero coverage leaves this pixel exactly as it was.
                if (coverage[coverageOffset + i] != 0)
                {
                    #endregion

                    #region shape

                    sourceAlpha = (byte)((source[sourceOffset + i] >> 24) & 0xff);
                    sourceRed = (byte)((source[sourceOffset + i] >> 16) & 0xff);
                    sourceGreen = (byte)((source[sourceOffset + i] >> 8) & 0xff);
                    sourceBlue = (byte)((source[sourceOffset + i]) & 0xff);

                    // Partial coverage multiplies every source channel by about cov/255 using
                    // (c·cov + 255) >> 8; for example, alpha 255 at cov 64 becomes (16320 + 255)
                    // >> 8 = 64.
                    if (coverage[coverageOffset + i] < 0xff)
                    {
                        sourceRed = (byte)((sourceRed * coverage[coverageOffset + i] + 0xff) >> 8);
                        sourceGreen = (byte)((sourceGreen * coverage[coverageOffset + i] + 0xff) >> 8);
                        sourceBlue = (byte)((sourceBlue * coverage[coverageOffset + i] + 0xff) >> 8);
                        sourceAlpha = (byte)((sourceAlpha * coverage[coverageOffset + i] + 0xff) >> 8);
                    }

                    // A scaled source alpha of zero contributes nothing, so the destination is not
                    // read.
                    if (sourceAlpha != 0)
                    {
                        destinationAlpha = (byte)((destination[destinationOffset + i] >> 24) & 0xff);
                        destinationRed = (byte)((destination[destinationOffset + i] >> 16) & 0xff);
                        destinationGreen = (byte)((destination[destinationOffset + i] >> 8) & 0xff);
                        destinationBlue = (byte)((destination[destinationOffset + i]) & 0xff);

                        // backdropAlpha is 255 − Da and sourceBackdropAlpha is 255 − Sa. They
                        // weight the parts where only one of the two pixels is present.
                        byte backdropAlpha = (byte)(0xff - destinationAlpha);
                        byte sourceBackdropAlpha = (byte)(0xff - sourceAlpha);

                        // All terms are in 255² units, and + 0xff followed by >> 8 brings them
                        // back to a byte. With both pixels opaque, s = 200 and d = 100: min(51000,
                        // 25500) = 25500, the other terms are 0, and (25500 + 255) >> 8 = 100, the
                        // darker value. With Da = 0 and d = 0, s = 200 gives (51000 + 255) >> 8 =
                        // 200, the source color.
                        destinationBlue = (byte)((Math.Min(sourceBlue * destinationAlpha, destinationBlue * sourceAlpha) + (sourceBlue * backdropAlpha + destinationBlue * sourceBackdropAlpha) + 0xff) >> 8);
                        destinationGreen = (byte)((Math.Min(sourceGreen * destinationAlpha, destinationGreen * sourceAlpha) + (sourceGreen * backdropAlpha + destinationGreen * sourceBackdropAlpha) + 0xff) >> 8);
                        destinationRed = (byte)((Math.Min(sourceRed * destinationAlpha, destinationRed * sourceAlpha) + (sourceRed * backdropAlpha + destinationRed * sourceBackdropAlpha) + 0xff) >> 8);

                        // Union alpha, rounded the same way; for example, Sa = 255 and Da = 100
                        // give 355 − 100 = 255.
                        destinationAlpha = (byte)(sourceAlpha + destinationAlpha - ((sourceAlpha * destinationAlpha + 0xff) >> 8));

                        // Repacked as A, R, G, B in one int; an alpha of 128 or more makes it
                        // negative, which the masked reads above undo.
                        destination[destinationOffset + i] = (destinationAlpha << 24) + (destinationRed << 16) + (destinationGreen << 8) + destinationBlue;
                    }

                    #endregion

                    #region mask

                }

                #endregion
            }
        }

        /// <summary>
        /// Byte overload: pixel i occupies bytes offset + 4i through offset + 4i + 3, in R, G, B, A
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

                        byte backdropAlpha = (byte)(0xff - destinationAlpha);
                        byte sourceBackdropAlpha = (byte)(0xff - sourceAlpha);
                        // Same darken arithmetic per channel as the int overload.
                        destinationBlue = (byte)((Math.Min(sourceBlue * destinationAlpha, destinationBlue * sourceAlpha) + ((sourceBlue * backdropAlpha) + (destinationBlue * sourceBackdropAlpha)) + 0xff) >> 8);
                        destinationGreen = (byte)((Math.Min(sourceGreen * destinationAlpha, destinationGreen * sourceAlpha) + ((sourceGreen * backdropAlpha) + (destinationGreen * sourceBackdropAlpha)) + 0xff) >> 8);
                        destinationRed = (byte)((Math.Min(sourceRed * destinationAlpha, destinationRed * sourceAlpha) + ((sourceRed * backdropAlpha) + (destinationRed * sourceBackdropAlpha)) + 0xff) >> 8);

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
