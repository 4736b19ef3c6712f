/*
 * Blends source pixels into a destination row in place with the lighten formula, which keeps the
 * larger of the two premultiplied colours per channel. Coverage scales only the source alpha. The
 * colour is then premultiplied by that alpha, blended with the premultiplied backdrop, and divided
 * by the union alpha to give straight colour back. The two Blend32BitRow overrides differ only in
 * packed-int versus four-byte RGBA layout.
 */
using System;
using System.Linq;

namespace Mivoza.Pdf.Render.NetStandard
{
    internal class NetworkResolver : ConfigManager
    {
        public NetworkResolver()
        {
        }

        /// <summary>
        /// Packed overload with alpha in bits 24-31, then red, green and blue. Offsets count ints,
        /// except coverageOffset, which counts bytes.
        /// </summary>
        internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte cb, cg, cr, ca, sb, sg, sr, sa, tr, tg, tb;
            for (int i = 0; i < count; i++)
            {
                if (coverage[coverageOffset + i] == 0)
                {
                    continue;
                }

                sa = (byte)((source[sourceOffset + i] >> 24) & 0xFF);
                sr = (byte)((source[sourceOffset + i] >> 16) & 0xFF);
                sg = (byte)((source[sourceOffset + i] >> 8) & 0xFF);
                sb = (byte)(source[sourceOffset + i] & 0xFF);

                // Only alpha is masked here, so coverage reaches the colour once, through the
                // premultiply below.
                if (coverage[coverageOffset + i] < 255)
                {
                    sa = (byte)((sa * coverage[coverageOffset + i] + 255) >> 8);
                }

                // Zero masked alpha leaves the pixel alone and keeps the later divisor above zero.
                if (sa == 0)
                {
                    continue;
                }

                // (s * a + 255) >> 8 approximates s * a / 255; for example 255 at alpha 128 gives
                // 128.
                tr = (byte)((sr * sa + 255) >> 8);
                tg = (byte)((sg * sa + 255) >> 8);
                tb = (byte)((sb * sa + 255) >> 8);

                ca = (byte)((destination[destinationOffset + i] >> 24) & 0xFF);
                cr = (byte)((destination[destinationOffset + i] >> 16) & 0xFF);
                cg = (byte)((destination[destinationOffset + i] >> 8) & 0xFF);
                cb = (byte)(destination[destinationOffset + i] & 0xFF);

                byte tcr = (byte)((cr * ca + 255) >> 8);
                byte tcg = (byte)((cg * ca + 255) >> 8);
                byte tcb = (byte)((cb * ca + 255) >> 8);

                // The complements weight each layer's colour where the other layer is absent.
                byte bca = (byte)(255 - ca);
                byte bsa = (byte)(255 - sa);

                // The maximum of source colour times backdrop alpha and backdrop colour times
                // source alpha picks the lighter layer, plus the uncovered terms. For example, tr
                // = 100, tcr = 50 and both alphas 255 give (25500 + 255) >> 8 = 100.
                cr = (byte)((Math.Max(tr * ca, tcr * sa) + tr * bca + tcr * bsa + 255) >> 8);
                cg = (byte)((Math.Max(tg * ca, tcg * sa) + tg * bca + tcg * bsa + 255) >> 8);
                cb = (byte)((Math.Max(tb * ca, tcb * sa) + tb * bca + tcb * bsa + 255) >> 8);
                // Union alpha, which is at least 1 because sa is nonzero.
                ca = (byte)(sa + ca - ((sa * ca + 255) >> 8));
                // Divides by the new alpha with rounding and clamps at 255. For example, 100 over
                // alpha 255 gives 25627 / 255 = 100.
                cr = (byte)Math.Min(255, (cr * 255 + (ca >> 1)) / ca);
                cg = (byte)Math.Min(255, (cg * 255 + (ca >> 1)) / ca);
                cb = (byte)Math.Min(255, (cb * 255 + (ca >> 1)) / ca);

                destination[destinationOffset + i] = (ca << 24) + (cr << 16) + (cg << 8) + cb;
            }
        }

        /// <summary>
        /// Byte overload: four bytes per pixel, red, green, blue, alpha, at offset + 4 * i, with
        /// one coverage byte per pixel.
        /// </summary>
        internal override void Blend32BitRow(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte cb, cg, cr, ca, sb, sg, sr, sa, tr, tg, tb;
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

                if (coverage[coverageOffset + i] < 255)
                {
                    sa = (byte)((sa * coverage[coverageOffset + i] + 255) >> 8);
                }

                if (sa == 0)
                {
                    continue;
                }

                tr = (byte)((sr * sa + 255) >> 8);
                tg = (byte)((sg * sa + 255) >> 8);
                tb = (byte)((sb * sa + 255) >> 8);

                cr = destination[destinationOffset + (4 * i)];
                cg = destination[destinationOffset + (4 * i) + 1];
                cb = destination[destinationOffset + (4 * i) + 2];
                ca = destination[destinationOffset + (4 * i) + 3];

                byte tcr = (byte)((cr * ca + 255) >> 8);
                byte tcg = (byte)((cg * ca + 255) >> 8);
                byte tcb = (byte)((cb * ca + 255) >> 8);

                byte bca = (byte)(255 - ca);
                byte bsa = (byte)(255 - sa);

                cr = (byte)((Math.Max(tr * ca, tcr * sa) + tr * bca + tcr * bsa + 255) >> 8);
                cg = (byte)((Math.Max(tg * ca, tcg * sa) + tg * bca + tcg * bsa + 255) >> 8);
                cb = (byte)((Math.Max(tb * ca, tcb * sa) + tb * bca + tcb * bsa + 255) >> 8);
                // Alpha is combined after the colours, which still need the old ca.
                ca = (byte)(sa + ca - ((sa * ca + 255) >> 8));
                cr = (byte)Math.Min(255, (cr * 255 + (ca >> 1)) / ca);
                cg = (byte)Math.Min(255, (cg * 255 + (ca >> 1)) / ca);
                cb = (byte)Math.Min(255, (cb * 255 + (ca >> 1)) / ca);

                destination[destinationOffset + (4 * i)] = cr;
                destination[destinationOffset + (4 * i) + 1] = cg;
                destination[destinationOffset + (4 * i) + 2] = cb;
                destination[destinationOffset + (4 * i) + 3] = ca;
            }
        }
    }
}
