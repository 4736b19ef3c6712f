/*
 * Blends a row of premultiplied source pixels onto a destination row channel by channel, using the
 * premultiplied color-burn formula. That formula adds the terms s·(1 − Da) + d·(1 − Sa) for the
 * parts covered by only one pixel, and alpha uses the union Sa + Da − Sa·Da. Pixels with zero
 * coverage, or zero source alpha after coverage scaling, are left alone. The int overload works on
 * packed ARGB and the byte overload on four bytes per pixel in R, G, B, A order, with identical
 * per-channel arithmetic.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    internal class PageType : ConfigManager
    {
        public PageType()
        {
        }

        internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte sourceAlpha, destinationAlpha, sourceRed, sourceGreen, sourceBlue, destinationRed, destinationGreen, destinationBlue;
            int i;

            for (i = 0; i < count; i++)
            {
                #region mask

                // Zero coverage puts the pixel outside the shape, so the destination is left
                // untouched.
                if (coverage[coverageOffset + i] != 0)
                {
                    #endregion

                    #region shape

                    // Masking with 0xff after each shift strips the sign bits that a negative
                    // packed int carries when its alpha is 128 or more.
                    sourceAlpha = (byte)((source[sourceOffset + i] >> 24) & 0xff);
                    sourceRed = (byte)((source[sourceOffset + i] >> 16) & 0xff);
                    sourceGreen = (byte)((source[sourceOffset + i] >> 8) & 0xff);
                    sourceBlue = (byte)((source[sourceOffset + i]) & 0xff);

                    // Partial coverage scales all four source channels by (c·cov + 255) >> 8, so
                    // color stays premultiplied by the reduced alpha.
                    if (coverage[coverageOffset + i] < 0xff)
                    {
                        sourceRed = (byte)((sourceRed * coverage[coverageOffset + i] + 0xff) >> 8);
                        sourceGreen = (byte)((sourceGreen * coverage[coverageOffset + i] + 0xff) >> 8);
                        sourceBlue = (byte)((sourceBlue * coverage[coverageOffset + i] + 0xff) >> 8);
                        sourceAlpha = (byte)((sourceAlpha * coverage[coverageOffset + i] + 0xff) >> 8);
                    }

                    // A source alpha that scaled to zero paints nothing, and the destination is
                    // not read or rewritten.
                    if (sourceAlpha != 0)
                    {
                        destinationAlpha = (byte)((destination[destinationOffset + i] >> 24) & 0xff);
                        destinationRed = (byte)((destination[destinationOffset + i] >> 16) & 0xff);
                        destinationGreen = (byte)((destination[destinationOffset + i] >> 8) & 0xff);
                        destinationBlue = (byte)((destination[destinationOffset + i]) & 0xff);

                        // In 255 units, backdropAlpha is 1 − Da and sourceBackdropAlpha is 1 − Sa.
                        // shapeX = d·Sa, paintedX = s·Da + d·Sa and paintedAlpha = Sa·Da are all
                        // in 255² units, at most 2·255·255, well within int.
                        byte backdropAlpha = (byte)(0xff - destinationAlpha);
                        byte sourceBackdropAlpha = (byte)(0xff - sourceAlpha);
                        int shapeBlue = destinationBlue * sourceAlpha;
                        int shapeGreen = destinationGreen * sourceAlpha;
                        int shapeRed = destinationRed * sourceAlpha;
                        int paintedBlue = (sourceBlue * destinationAlpha) + shapeBlue;
                        int paintedGreen = (sourceGreen * destinationAlpha) + shapeGreen;
                        int paintedRed = (sourceRed * destinationAlpha) + shapeRed;
                        int paintedAlpha = sourceAlpha * destinationAlpha;

                        // The conditional covers everything before >> 8, and the + 255 belongs
                        // only to its second branch. If s is 0, or s·Da + d·Sa ≤ Sa·Da, only
                        // s·(255 − Da) + d·(255 − Sa) is shifted down. Otherwise Sa·(paintedX −
                        // Sa·Da)/s is added first, and the s == 0 test short-circuits ahead of
                        // that division. With both pixels opaque, s = d = 64 gives 32640 ≤ 65025
                        // and a result of 0. s = d = 128 gives 65280 > 65025, then 65025/128 =
                        // 508, and (508 + 255) >> 8 = 2.
                        destinationBlue =
                            (byte)
                            (((sourceBlue == 0 || paintedBlue <= paintedAlpha)
                            ? (sourceBlue * backdropAlpha) + (destinationBlue * sourceBackdropAlpha)
                            : ((sourceAlpha * ((sourceBlue * destinationAlpha) + shapeBlue - paintedAlpha)) / sourceBlue)
                            + (sourceBlue * backdropAlpha)
                            + (destinationBlue * sourceBackdropAlpha)
                            + 255) >> 8);

                        // Green repeats the blue computation with its own shapeGreen and
                        // paintedGreen.
                        destinationGreen =
                            (byte)
                            (((sourceGreen == 0 || paintedGreen <= paintedAlpha)
                            ? (sourceGreen * backdropAlpha) + (destinationGreen * sourceBackdropAlpha)
                            : ((sourceAlpha * ((sourceGreen * destinationAlpha) + shapeGreen - paintedAlpha)) / sourceGreen)
                            + (sourceGreen * backdropAlpha)
                            + (destinationGreen * sourceBackdropAlpha)
                            + 255) >> 8);

                        // Red follows the same two branches with shapeRed and paintedRed.
                        destinationRed =
                            (byte)
                            (((sourceRed == 0 || paintedRed <= paintedAlpha)
                            ? (sourceRed * backdropAlpha) + (destinationRed * sourceBackdropAlpha)
                            : ((sourceAlpha * ((sourceRed * destinationAlpha) + shapeRed - paintedAlpha)) / sourceRed)
                            + (sourceRed * backdropAlpha)
                            + (destinationRed * sourceBackdropAlpha)
                            + 255) >> 8);

                        // Union alpha, rounded by adding 0xff before the shift; an opaque pixel on
                        // either side gives 255.
                        destinationAlpha = (byte)(sourceAlpha + destinationAlpha - ((sourceAlpha * destinationAlpha + 0xff) >> 8));

                        // Channels are repacked as A, R, G, B from the top byte down.
                        destination[destinationOffset + i] = (destinationAlpha << 24) + (destinationRed << 16) + (destinationGreen << 8) + destinationBlue;
                    }

                    #endregion

                    #region mask

                }

                #endregion
            }
        }

        /// <summary>
        /// Byte-buffer form: pixel i starts at offset + (i &lt;&lt; 2) with bytes R, G, B, A, and
        /// coverage is one byte per pixel.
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

                        // Same 255-scaled helper terms as the int overload.
                        byte backdropAlpha = (byte)(0xff - destinationAlpha);
                        byte sourceBackdropAlpha = (byte)(0xff - sourceAlpha);
                        int shapeBlue = destinationBlue * sourceAlpha;
                        int shapeGreen = destinationGreen * sourceAlpha;
                        int shapeRed = destinationRed * sourceAlpha;
                        int paintedBlue = (sourceBlue * destinationAlpha) + shapeBlue;
                        int paintedGreen = (sourceGreen * destinationAlpha) + shapeGreen;
                        int paintedRed = (sourceRed * destinationAlpha) + shapeRed;
                        int paintedAlpha = sourceAlpha * destinationAlpha;

                        // Same color-burn branches as the int version, including the s == 0
                        // short-circuit ahead of the division by s.
                        destinationBlue =
                            (byte)
                            (((sourceBlue == 0 || paintedBlue <= paintedAlpha)
                            ? (sourceBlue * backdropAlpha) + (destinationBlue * sourceBackdropAlpha)
                            : ((sourceAlpha * ((sourceBlue * destinationAlpha) + shapeBlue - paintedAlpha)) / sourceBlue)
                            + (sourceBlue * backdropAlpha)
                            + (destinationBlue * sourceBackdropAlpha)
                            + 255) >> 8);

                        destinationGreen =
                            (byte)
                            (((sourceGreen == 0 || paintedGreen <= paintedAlpha)
                            ? (sourceGreen * backdropAlpha) + (destinationGreen * sourceBackdropAlpha)
                            : ((sourceAlpha * ((sourceGreen * destinationAlpha) + shapeGreen - paintedAlpha)) / sourceGreen)
                            + (sourceGreen * backdropAlpha)
                            + (destinationGreen * sourceBackdropAlpha)
                            + 255) >> 8);

                        destinationRed =
                            (byte)
                            (((sourceRed == 0 || paintedRed <= paintedAlpha)
                            ? (sourceRed * backdropAlpha) + (destinationRed * sourceBackdropAlpha)
                            : ((sourceAlpha * ((sourceRed * destinationAlpha) + shapeRed - paintedAlpha)) / sourceRed)
                            + (sourceRed * backdropAlpha)
                            + (destinationRed * sourceBackdropAlpha)
                            + 255) >> 8);

                        // Alpha union as in the int overload.
                        destinationAlpha = (byte)(sourceAlpha + destinationAlpha - ((sourceAlpha * destinationAlpha + 0xff) >> 8));

                        // Stored back in the R, G, B, A order in which it was read.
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
