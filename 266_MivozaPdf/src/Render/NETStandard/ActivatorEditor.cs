/*
 * Blends a row of source pixels into a destination row in place, using double-precision maths for
 * the W3C soft-light formula, which picks one of three cases per channel, one of them a square
 * root. The two Blend32BitRow overrides use the same arithmetic and differ only in pixel layout:
 * packed ints with alpha in the top byte, or four bytes per pixel in red, green, blue, alpha
 * order. Each pixel is handled on its own. A one-byte-per-pixel coverage mask sets how much of the
 * source applies, and the results overwrite the destination entries.
 */
using System;

namespace Mivoza.Pdf.Render.NetStandard
{
    internal partial class ActivatorEditor : ConfigManager
    {
        public ActivatorEditor()
        {
        }

        /// <summary>
        /// Packed overload: destinationOffset and sourceOffset count ints and coverageOffset counts
        /// bytes, one mask byte per pixel, for count pixels. The colour fields are red in bits
        /// 16-23, green in 8-15 and blue in 0-7.
        /// </summary>
        internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte cb, cg, cr, ca, sb, sg, sr, sa;
            for (int i = 0; i < count; i++)
            {
                // Zero coverage leaves the destination pixel exactly as it was.
                if (coverage[coverageOffset + i] == 0)
                {
                    continue;
                }

                sa = (byte)((source[sourceOffset + i] >> 24) & 0xFF);
                sr = (byte)((source[sourceOffset + i] >> 16) & 0xFF);
                sg = (byte)((source[sourceOffset + i] >> 8) & 0xFF);
                sb = (byte)((source[sourceOffset + i] >> 0) & 0xFF);

                // 65025 is 255 * 255, so each value is (channel / 255) * (coverage / 255) in the
                // range 0..1, with coverage folded in once; for example sr = 255 and coverage 128
                // give about 0.502.
                double tr = (sr * coverage[coverageOffset + i]) / 65025.0;
                double tg = (sg * coverage[coverageOffset + i]) / 65025.0;
                double tb = (sb * coverage[coverageOffset + i]) / 65025.0;
                double tta = (sa * coverage[coverageOffset + i]) / 65025.0;

                // source color is premultiplied

                if (tta <= 0)
                {
                    continue;
                }

                // The backdrop fields are unpacked in the same bit positions as the source.
                ca = (byte)((destination[destinationOffset + i] >> 24) & 0xFF);
                cr = (byte)((destination[destinationOffset + i] >> 16) & 0xFF);
                cg = (byte)((destination[destinationOffset + i] >> 8) & 0xFF);
                cb = (byte)((destination[destinationOffset + i] >> 0) & 0xFF);

                double ctr = cr / 255.0;
                double ctg = cg / 255.0;
                double ctb = cb / 255.0;
                // A zero backdrop alpha is replaced by 1 only for the colour maths, so ctr / cta
                // cannot divide by zero (cta becomes about 0.0039). The final alpha still uses the
                // real ca.
                int aca = ca == 0 ? 1 : ca;
                double cta = aca / 255.0;

                // This byte-scaled sa is used only for the alpha union below, because tta was
                // already taken from the unscaled sa. At coverage 255, (s * 255 + 255) >> 8
                // returns s unchanged for every byte s, so skipping that case changes nothing.
                if (coverage[coverageOffset + i] < 255)
                {
                    sa = (byte)((sa * coverage[coverageOffset + i] + 255) >> 8);
                }

                // Darkening case, used when the source channel is under half its alpha. Here ctr /
                // cta is the backdrop's own colour. The last two terms of each formula add the
                // source where the backdrop is thin and the backdrop where the source is thin.
                if (2 * tr < tta)
                {
                    ctr = ctr * (tta + (1.0 - ctr / cta) * ((2 * tr) - tta)) + (tr * (1 - cta)) + (ctr * (1 - tta));
                }
                else if (8 * ctr <= cta)
                {
                    // Lightening case for dark backdrops, where the backdrop colour is at most an
                    // eighth of its alpha; the polynomial (3 - 8 * ctr / cta) stands in for the
                    // square root there.
                    ctr = ctr * (tta + (1.0 - ctr / cta) * ((2 * tr) - tta) * (3 - 8 * ctr / cta)) + (tr * (1 - cta)) + (ctr * (1 - tta));
                }
                else
                {
                    // Lightening case for the remaining backdrops, using the square root of the
                    // backdrop's own colour scaled back by cta.
                    ctr = ctr * tta + (Math.Sqrt(ctr / cta) * cta - ctr) * (2 * tr - tta) + (tr * (1 - cta)) + (ctr * (1 - tta));
                }

                // Green and blue repeat the same three cases with their own channel values,
                // sharing tta and cta.
                if (2 * tg < tta)
                {
                    ctg = ctg * (tta + (1.0 - ctg / cta) * ((2 * tg) - tta)) + (tg * (1 - cta)) + (ctg * (1 - tta));
                }
                else if (8 * ctg <= cta)
                {
                    ctg = ctg * (tta + (1.0 - ctg / cta) * ((2 * tg) - tta) * (3 - 8 * ctg / cta)) + (tg * (1 - cta)) + (ctg * (1 - tta));
                }
                else
                {
                    ctg = ctg * tta + (Math.Sqrt(ctg / cta) * cta - ctg) * (2 * tg - tta) + (tg * (1 - cta)) + (ctg * (1 - tta));
                }

                if (2 * tb < tta)
                {
                    ctb = ctb * (tta + (1.0 - ctb / cta) * ((2 * tb) - tta)) + (tb * (1 - cta)) + (ctb * (1 - tta));
                }
                else if (8 * ctb <= cta)
                {
                    ctb = ctb * (tta + (1.0 - ctb / cta) * ((2 * tb) - tta) * (3 - 8 * ctb / cta)) + (tb * (1 - cta)) + (ctb * (1 - tta));
                }
                else
                {
                    ctb = ctb * tta + (Math.Sqrt(ctb / cta) * cta - ctb) * (2 * tb - tta) + (tb * (1 - cta)) + (ctb * (1 - tta));
                }
                // Adding 0.5 before the cast rounds to the nearest byte; for example 0.5 * 255 +
                // 0.5 = 128.
                cr = (byte)(ctr * 255 + 0.5);
                cg = (byte)(ctg * 255 + 0.5);
                cb = (byte)(ctb * 255 + 0.5);
                // Alpha union sa + ca - sa * ca / 255 in integer form; for example sa = 128 and ca
                // = 128 give 256 - 64 = 192.
                ca = (byte)(sa + ca - ((sa * ca + 255) >> 8));

                // The fields do not overlap, so adding them equals a bitwise OR; an alpha of 128
                // or more gives a negative int with the intended bit pattern.
                destination[destinationOffset + i] = (ca << 24) + (cr << 16) + (cg << 8) + cb;
            }
        }

        /// <summary>
        /// Byte overload: each pixel is four bytes in red, green, blue, alpha order, so pixel i
        /// sits at offset + 4 * i in both buffers, while coverage remains one byte per pixel at
        /// coverageOffset + i.
        /// </summary>
        internal override void Blend32BitRow(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte cb, cg, cr, ca, sb, sg, sr, sa;
            for (int i = 0; i < count; i++)
            {
                if (coverage[coverageOffset + i] == 0)
                {
                    continue;
                }

                sr = source[sourceOffset + (4 * i)];
                sg = source[sourceOffset + (4 * i) + 1];
                sb = source[sourceOffset + (4 * i) + 2];
                sa = source[sourceOffset + (4 * i) + 3];

                double tr = (sr * coverage[coverageOffset + i]) / 65025.0;
                double tg = (sg * coverage[coverageOffset + i]) / 65025.0;
                double tb = (sb * coverage[coverageOffset + i]) / 65025.0;
                double tta = (sa * coverage[coverageOffset + i]) / 65025.0;

                // source color is premultiplied

                if (tta <= 0)
                {
                    continue;
                }

                cr = destination[destinationOffset + (4 * i)];
                cg = destination[destinationOffset + (4 * i) + 1];
                cb = destination[destinationOffset + (4 * i) + 2];
                ca = destination[destinationOffset + (4 * i) + 3];

                double ctr = cr / 255.0;
                double ctg = cg / 255.0;
                double ctb = cb / 255.0;
                // As in the packed overload, zero alpha becomes 1 only for the divisions.
                int aca = ca == 0 ? 1 : ca;
                double cta = aca / 255.0;

                if (coverage[coverageOffset + i] < 255)
                {
                    sa = (byte)((sa * coverage[coverageOffset + i] + 255) >> 8);
                }

                if (2 * tr < tta)
                {
                    ctr = ctr * (tta + (1.0 - ctr / cta) * ((2 * tr) - tta)) + (tr * (1 - cta)) + (ctr * (1 - tta));
                }
                else if (8 * ctr <= cta)
                {
                    ctr = ctr * (tta + (1.0 - ctr / cta) * ((2 * tr) - tta) * (3 - 8 * ctr / cta)) + (tr * (1 - cta)) + (ctr * (1 - tta));
                }
                else
                {
                    ctr = ctr * tta + (Math.Sqrt(ctr / cta) * cta - ctr) * (2 * tr - tta) + (tr * (1 - cta)) + (ctr * (1 - tta));
                }

                if (2 * tg < tta)
                {
                    ctg = ctg * (tta + (1.0 - ctg / cta) * ((2 * tg) - tta)) + (tg * (1 - cta)) + (ctg * (1 - tta));
                }
                else if (8 * ctg <= cta)
                {
                    ctg = ctg * (tta + (1.0 - ctg / cta) * ((2 * tg) - tta) * (3 - 8 * ctg / cta)) + (tg * (1 - cta)) + (ctg * (1 - tta));
                }
                else
                {
                    ctg = ctg * tta + (Math.Sqrt(ctg / cta) * cta - ctg) * (2 * tg - tta) + (tg * (1 - cta)) + (ctg * (1 - tta));
                }

                if (2 * tb < tta)
                {
                    ctb = ctb * (tta + (1.0 - ctb / cta) * ((2 * tb) - tta)) + (tb * (1 - cta)) + (ctb * (1 - tta));
                }
                else if (8 * ctb <= cta)
                {
                    ctb = ctb * (tta + (1.0 - ctb / cta) * ((2 * tb) - tta) * (3 - 8 * ctb / cta)) + (tb * (1 - cta)) + (ctb * (1 - tta));
                }
                else
                {
                    ctb = ctb * tta + (Math.Sqrt(ctb / cta) * cta - ctb) * (2 * tb - tta) + (tb * (1 - cta)) + (ctb * (1 - tta));
                }
                cr = (byte)(ctr * 255 + 0.5);
                cg = (byte)(ctg * 255 + 0.5);
                cb = (byte)(ctb * 255 + 0.5);
                // Same alpha union as the packed overload, using the byte-scaled sa.
                ca = (byte)(sa + ca - ((sa * ca + 255) >> 8));

                // All four bytes are written back in the same order they were read.
                destination[destinationOffset + (4 * i)] = cr;
                destination[destinationOffset + (4 * i) + 1] = cg;
                destination[destinationOffset + (4 * i) + 2] = cb;
                destination[destinationOffset + (4 * i) + 3] = ca;
            }
        }
    }
}
