/*
 * Blends source pixels onto destination spans with source-over compositing on straight,
 * non-premultiplied color, computed in double precision. Each method skips pixels whose coverage
 * byte or source alpha is zero and turns coverage × source alpha into a weight w between 0 and 1.
 * It then mixes each channel as d·(1 − w) + s·w. Where the destination has its own alpha below
 * 255, the methods first form the union alpha and divide w by it, so a nearly transparent
 * destination takes mostly the source color. Overloads cover packed ARGB ints, RGBA bytes,
 * one-byte gray, gray-plus-alpha pairs, and RGB destinations fed by RGBA sources.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    internal class DeploymentHelper : ConfigManager
    {
        internal bool captionHandle;
        public DeploymentHelper()
        {
        }

        /// <summary>
        /// Composites count packed ARGB ints (alpha in bits 24-31, then red, green, blue) from
        /// source starting at sourceOffset onto destination starting at destinationOffset, using one
        /// coverage byte per pixel from coverage starting at coverageOffset.
        /// </summary>
        internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte destinationAlpha, sourceRed, sourceGreen, sourceBlue, destinationRed, destinationGreen, destinationBlue;
            byte shapeAlpha;
            double alphaR, backgroundAlpha, unitAlpha;
            int i;

            for (i = 0; i < count; i++)
            {
                #region mask

                if (coverage[coverageOffset + i] != 0)
                {
                    #endregion

                    #region shape

                    shapeAlpha = (byte)((source[sourceOffset + i] >> 24) & 0xff);
                    // A source alpha of zero leaves the destination as it was. The scaling below
                    // cannot turn a nonzero alpha into zero, because a·cov + 255 is at least 256
                    // whenever both are at least 1.
                    if (shapeAlpha != 0)
                    {
                        // Coverage folds into alpha with (a·cov + 255) >> 8. Full coverage keeps a
                        // unchanged (a = 200 gives (51000 + 255) >> 8 = 200), so an opaque source
                        // under full coverage reaches 255 and is copied whole.
                        shapeAlpha = (byte)((shapeAlpha * coverage[coverageOffset + i] + 0xff) >> 8);
                        if (shapeAlpha == 0xff)
                            destination[destinationOffset + i] = source[sourceOffset + i];
                        else
                        {
                            sourceRed = (byte)((source[sourceOffset + i] >> 16) & 0xff);
                            sourceGreen = (byte)((source[sourceOffset + i] >> 8) & 0xff);
                            sourceBlue = (byte)((source[sourceOffset + i]) & 0xff);

                            destinationAlpha = (byte)((destination[destinationOffset + i] >> 24) & 0xff);
                            destinationRed = (byte)((destination[destinationOffset + i] >> 16) & 0xff);
                            destinationGreen = (byte)((destination[destinationOffset + i] >> 8) & 0xff);
                            destinationBlue = (byte)((destination[destinationOffset + i]) & 0xff);

                            // w is the source's share of the result, and an opaque destination
                            // uses it as it is.
                            backgroundAlpha = shapeAlpha / 255.0;

                            // For a destination that is not opaque, alphaR = da + w − da·w becomes
                            // the new alpha, truncated to a byte, and w is divided by it. w is
                            // above zero here, so alphaR is too. For example, da = 0 gives alphaR
                            // = w and then w = 1, so the pixel takes the source color and roughly
                            // the scaled source alpha.
                            if (destinationAlpha != 255)
                            {
                                alphaR = destinationAlpha / 255.0;

                                alphaR += backgroundAlpha - alphaR * backgroundAlpha;

                                destinationAlpha = (byte)(alphaR * 255);

                                backgroundAlpha /= alphaR;
                            }

                            // Each channel is d·(1 − w) + s·w, truncated by the byte cast; w = 0.5
                            // with d = 0 and s = 255 gives 127.5, stored as 127.
                            unitAlpha = (1 - backgroundAlpha);
                            destinationBlue = (byte)(destinationBlue * unitAlpha + sourceBlue * backgroundAlpha);
                            destinationGreen = (byte)(destinationGreen * unitAlpha + sourceGreen * backgroundAlpha);
                            destinationRed = (byte)(destinationRed * unitAlpha + sourceRed * backgroundAlpha);

                            // When the destination was opaque, its alpha stays 255 because the
                            // union step was skipped.
                            destination[destinationOffset + i] = (destinationAlpha << 24) + (destinationRed << 16) + (destinationGreen << 8) + destinationBlue;
                        }
                    }

                    #endregion

                    #region mask

                }

                #endregion
            }
        }

        /// <summary>
        /// The byte version reads four bytes per pixel in R, G, B, A order and has no copy-through
        /// shortcut. Its weight comes straight from cov·alpha/65025 in double; for example, cov =
        /// 255 and alpha = 128 give about 0.502.
        /// </summary>
        internal override void Blend32BitRow(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte destinationAlpha, sourceRed, sourceGreen, sourceBlue, destinationRed, destinationGreen, destinationBlue;
            byte shapeAlpha;
            double alphaR, backgroundAlpha, unitAlpha;
            int i;

            for (i = 0; i < count; i++)
            {
                #region mask

                if (coverage[coverageOffset + i] != 0)
                {
                    #endregion

                    #region shape

                    shapeAlpha = source[sourceOffset + (i << 2) + 3];
                    if (shapeAlpha != 0)
                    {
                        sourceRed = source[sourceOffset + (i << 2)];
                        sourceGreen = source[sourceOffset + (i << 2) + 1];
                        sourceBlue = source[sourceOffset + (i << 2) + 2];

                        destinationRed = destination[destinationOffset + (i << 2)];
                        destinationGreen = destination[destinationOffset + (i << 2) + 1];
                        destinationBlue = destination[destinationOffset + (i << 2) + 2];
                        destinationAlpha = destination[destinationOffset + (i << 2) + 3];

                        backgroundAlpha = coverage[coverageOffset + i] * shapeAlpha / 255.0 / 255.0;

                        // Same union and rescaling as the int version, with the new alpha = da + w
                        // − da·w.
                        if (destinationAlpha != 255)
                        {
                            alphaR = destinationAlpha / 255.0;

                            alphaR += backgroundAlpha - alphaR * backgroundAlpha;

                            destinationAlpha = (byte)(alphaR * 255);

                            backgroundAlpha /= alphaR;
                        }

                        unitAlpha = (1 - backgroundAlpha);
                        destinationBlue = (byte)(destinationBlue * unitAlpha + sourceBlue * backgroundAlpha);
                        destinationGreen = (byte)(destinationGreen * unitAlpha + sourceGreen * backgroundAlpha);
                        destinationRed = (byte)(destinationRed * unitAlpha + sourceRed * backgroundAlpha);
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

        /// <summary>
        /// The source holds two bytes per pixel, gray at offset + 2i and alpha at offset + 2i + 1.
        /// The destination holds one gray byte per pixel and no alpha, so only the gray mix is
        /// done.
        /// </summary>
        internal override void BlendGray8Row(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte sourceAlpha, destinationAlpha;
            double backgroundAlpha, unitAlpha;
            int i;

            for (i = 0; i < count; i++)
            {
                #region mask

                if (coverage[coverageOffset + i] != 0)
                {
                    #endregion

                    #region shape

                    sourceAlpha = (byte)source[sourceOffset + (i << 1) + 1];
                    if (sourceAlpha != 0)
                    {
                        // destinationAlpha holds the destination gray byte here. It is mixed with
                        // the source gray at weight w and written back.
                        destinationAlpha = destination[destinationOffset + i];

                        backgroundAlpha = coverage[coverageOffset + i] * sourceAlpha / 255.0 / 255.0;

                        unitAlpha = (1 - backgroundAlpha);

                        destinationAlpha = (byte)(destinationAlpha * unitAlpha + source[sourceOffset + (i << 1)] * backgroundAlpha);

                        destination[destinationOffset + i] = destinationAlpha;
                    }

                    #endregion

                    #region mask

                }

                #endregion
            }
        }

        /// <summary>
        /// Both buffers hold gray-and-alpha pairs, two bytes per pixel. The destination alpha
        /// therefore goes through the same union and w rescaling as in the 32-bit versions.
        /// </summary>
        internal override void BlendGrayAlphaRow(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte sourceAlpha, destinationAlpha, sourceGray, destinationGray;
            double alphaR, backgroundAlpha, unitAlpha;
            int i;

            for (i = 0; i < count; i++)
            {
                #region mask

                if (coverage[coverageOffset + i] != 0)
                {
                    #endregion

                    #region shape

                    sourceAlpha = (byte)source[sourceOffset + (i << 1) + 1];
                    if (sourceAlpha != 0)
                    {
                        sourceGray = (byte)source[sourceOffset + (i << 1)];

                        destinationGray = destination[destinationOffset + (i << 1)];
                        destinationAlpha = destination[destinationOffset + (i << 1) + 1];

                        backgroundAlpha = coverage[coverageOffset + i] * sourceAlpha / 255.0 / 255.0;

                        if (destinationAlpha != 255)
                        {
                            alphaR = destinationAlpha / 255.0;

                            alphaR += backgroundAlpha - alphaR * backgroundAlpha;

                            destinationAlpha = (byte)(alphaR * 255);

                            backgroundAlpha /= alphaR;
                        }

                        unitAlpha = (1 - backgroundAlpha);
                        // For example, an opaque destination with gray 0, source gray 255, and w =
                        // 0.25 gives 63.75, stored as 63.
                        destinationGray = (byte)(destinationGray * unitAlpha + sourceGray * backgroundAlpha);

                        destination[destinationOffset + (i << 1)] = destinationGray;
                        destination[destinationOffset + (i << 1) + 1] = destinationAlpha;
                    }

                    #endregion

                    #region mask

                }

                #endregion
            }
        }

        /// <summary>
        /// Source pixels are four bytes (R, G, B, A) at offset + 4i, and destination pixels are
        /// three bytes (R, G, B) at offset + 3i. With no destination alpha, w = cov·Sa/65025 is
        /// used directly and only the three color bytes are written.
        /// </summary>
        internal override void BlendRgb24Row(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte sourceAlpha, sourceRed, sourceGreen, sourceBlue, destinationRed, destinationGreen, destinationBlue;
            double backgroundAlpha, unitAlpha;
            int i;

            for (i = 0; i < count; i++)
            {
                #region mask

                if (coverage[coverageOffset + i] != 0)
                {
                    #endregion

                    #region shape

                    sourceAlpha = source[sourceOffset + (i << 2) + 3];
                    if (sourceAlpha != 0)
                    {
                        sourceRed = source[sourceOffset + (i << 2)];
                        sourceGreen = source[sourceOffset + (i << 2) + 1];
                        sourceBlue = source[sourceOffset + (i << 2) + 2];

                        destinationRed = destination[destinationOffset + 3 * i];
                        destinationGreen = destination[destinationOffset + 3 * i + 1];
                        destinationBlue = destination[destinationOffset + 3 * i + 2];

                        backgroundAlpha = coverage[coverageOffset + i] * sourceAlpha / 255.0 / 255.0;

                        unitAlpha = (1 - backgroundAlpha);
                        destinationBlue = (byte)(destinationBlue * unitAlpha + sourceBlue * backgroundAlpha);
                        destinationGreen = (byte)(destinationGreen * unitAlpha + sourceGreen * backgroundAlpha);
                        destinationRed = (byte)(destinationRed * unitAlpha + sourceRed * backgroundAlpha);

                        destination[destinationOffset + 3 * i] = destinationRed;
                        destination[destinationOffset + 3 * i + 1] = destinationGreen;
                        destination[destinationOffset + 3 * i + 2] = destinationBlue;
                    }

                    #endregion

                    #region mask
                }

                #endregion
            }
        }
    }
}
