/*
 * Blends source pixels into a destination row in place with the overlay formula, which branches on
 * the backdrop colour: doubled multiply where the backdrop is under half its alpha, screen
 * otherwise. The packed-int override premultiplies both layers, blends, and divides by the union
 * alpha. The four-byte RGBA override uses the channel values as stored and does not divide.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    internal class PcitureFactory : ConfigManager
    {
        public PcitureFactory()
        {
        }

        /// <summary>
        /// Packed overload with alpha in bits 24-31, then red, green and blue. Offsets count ints,
        /// except coverageOffset, which counts bytes.
        /// </summary>
        internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte cb, cg, cr, ca, sb, sg, sr, sa;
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
                // The alpha is saved before coverage scales it, for use in the premultiply below.
                byte unmaskedAlpha = sa;

                // All four channels are scaled by coverage; at 255 the expression would leave them
                // unchanged, so that case is skipped.
                if (coverage[coverageOffset + i] < 255)
                {
                    sr = (byte)((sr * coverage[coverageOffset + i] + 255) >> 8);
                    sg = (byte)((sg * coverage[coverageOffset + i] + 255) >> 8);
                    sb = (byte)((sb * coverage[coverageOffset + i] + 255) >> 8);
                    sa = (byte)((sa * coverage[coverageOffset + i] + 255) >> 8);
                }

                // Zero masked alpha leaves the pixel alone and keeps the union alpha above zero.
                if (sa == 0)
                {
                    continue;
                }

                // The masked source is premultiplied by its unmasked alpha, so coverage applies once.
                byte tr = (byte)((sr * unmaskedAlpha + 255) >> 8);
                byte tg = (byte)((sg * unmaskedAlpha + 255) >> 8);
                byte tb = (byte)((sb * unmaskedAlpha + 255) >> 8);

                ca = (byte)((destination[destinationOffset + i] >> 24) & 0xFF);
                cr = (byte)((destination[destinationOffset + i] >> 16) & 0xFF);
                cg = (byte)((destination[destinationOffset + i] >> 8) & 0xFF);
                cb = (byte)(destination[destinationOffset + i] & 0xFF);

                // The backdrop is premultiplied by its own alpha.
                byte tcr = (byte)((cr * ca + 255) >> 8);
                byte tcg = (byte)((cg * ca + 255) >> 8);
                byte tcb = (byte)((cb * ca + 255) >> 8);

                byte bsa = (byte)(255 - sa);
                byte bca = (byte)(255 - ca);

                // The case is chosen by the backdrop: 2 * tcr < ca gives a doubled multiply. The
                // other branch is sa * ca - 2 * (ca - tcr) * (sa - tr) plus the uncovered terms,
                // expanded into tr * (255 + ca) + tcr * (255 + sa) - 2 * tcr * tr - ca * sa.
                cr = (byte)((2 * tcr < ca ? 2 * tr * tcr + tr * bca + tcr * bsa : tr * (255 + ca) + tcr * (255 + sa) - 2 * tcr * tr - ca * sa + 255) >> 8);
                cg = (byte)((2 * tcg < ca ? 2 * tg * tcg + tg * bca + tcg * bsa : tg * (255 + ca) + tcg * (255 + sa) - 2 * tcg * tg - ca * sa + 255) >> 8);
                cb = (byte)((2 * tcb < ca ? 2 * tb * tcb + tb * bca + tcb * bsa : tb * (255 + ca) + tcb * (255 + sa) - 2 * tcb * tb - ca * sa + 255) >> 8);

                // Union alpha, computed with the masked sa.
                ca = (byte)(sa + ca - ((sa * ca + 255) >> 8));
                // Divides by the new alpha with rounding and clamps at 255 to give straight
                // colour.
                cr = (byte)System.Math.Min(255, (cr * 255 + (ca >> 1)) / ca);
                cg = (byte)System.Math.Min(255, (cg * 255 + (ca >> 1)) / ca);
                cb = (byte)System.Math.Min(255, (cb * 255 + (ca >> 1)) / ca);

                destination[destinationOffset + i] = (ca << 24) + (cr << 16) + (cg << 8) + cb;
            }
        }

        /// <summary>
        /// Byte overload: four bytes per pixel, red, green, blue, alpha, at offset + 4 * i. It has
        /// no saved alpha, premultiply or final divide.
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

                if (coverage[coverageOffset + i] < 255)
                {
                    sr = (byte)((sr * coverage[coverageOffset + i] + 255) >> 8);
                    sg = (byte)((sg * coverage[coverageOffset + i] + 255) >> 8);
                    sb = (byte)((sb * coverage[coverageOffset + i] + 255) >> 8);
                    sa = (byte)((sa * coverage[coverageOffset + i] + 255) >> 8);
                }

                if (sa == 0)
                {
                    continue;
                }

                cr = destination[destinationOffset + (4 * i)];
                cg = destination[destinationOffset + (4 * i) + 1];
                cb = destination[destinationOffset + (4 * i) + 2];
                ca = destination[destinationOffset + (4 * i) + 3];

                byte bca = (byte)(255 - ca);
                byte bsa = (byte)(255 - sa);

                int sacaprod = sa * ca;

                // Branches on the backdrop as well; for example cr = 50, ca = 255, sr = 200 and sa
                // = 255 give 20000 >> 8 = 78.
                cr = (byte)((2 * cr < ca ? 2 * sr * cr + sr * bca + cr * bsa : sacaprod - (2 * (ca - cr) * (sa - sr)) + (sr * bca) + (cr * bsa) + 255) >> 8);
                cg = (byte)((2 * cg < ca ? 2 * sg * cg + sg * bca + cg * bsa : sacaprod - (2 * (ca - cg) * (sa - sg)) + (sg * bca) + (cg * bsa) + 255) >> 8);
                cb = (byte)((2 * cb < ca ? 2 * sb * cb + sb * bca + cb * bsa : sacaprod - (2 * (ca - cb) * (sa - sb)) + (sb * bca) + (cb * bsa) + 255) >> 8);

                // Alpha union after the colours, which read the old ca.
                ca = (byte)(sa + ca - ((sa * ca + 255) >> 8));

                destination[destinationOffset + (4 * i)] = cr;
                destination[destinationOffset + (4 * i) + 1] = cg;
                destination[destinationOffset + (4 * i) + 2] = cb;
                destination[destinationOffset + (4 * i) + 3] = ca;
            }
        }
    }
}
