/*
 * Blends source pixels into a destination row in place with the hard-light formula in 8-bit
 * integer arithmetic. The source's own colour picks the case: doubled multiply below half alpha,
 * screen above. Coverage scales all four source channels first. The channel values go into the
 * formula as stored, with no multiply by alpha before and no divide after. The two Blend32BitRow
 * overrides differ only in packed-int versus four-byte RGBA layout.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    internal class ActivityAttribute : ConfigManager
    {
        public ActivityAttribute()
        {
        }

        /// <summary>
        /// Packed form. Each int is alpha in bits 24-31, then red, green and blue. The destination
        /// is updated in place from destinationOffset, the source is read from sourceOffset, and the mask is read
        /// from coverageOffset. count is the number of pixels.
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

                // (s * c + 255) >> 8 approximates s * c / 255; for example 255 at coverage 128
                // gives 32895 >> 8 = 128. Full coverage is skipped because the expression would
                // return s unchanged.
                if (coverage[coverageOffset + i] < 255)
                {
                    sr = (byte)((sr * coverage[coverageOffset + i] + 255) >> 8);
                    sg = (byte)((sg * coverage[coverageOffset + i] + 255) >> 8);
                    sb = (byte)((sb * coverage[coverageOffset + i] + 255) >> 8);
                    sa = (byte)((sa * coverage[coverageOffset + i] + 255) >> 8);
                }

                // A pixel whose masked alpha rounds to zero adds nothing, so the destination is
                // left alone.
                if (sa == 0)
                {
                    continue;
                }

                ca = (byte)((destination[destinationOffset + i] >> 24) & 0xFF);
                cr = (byte)((destination[destinationOffset + i] >> 16) & 0xFF);
                cg = (byte)((destination[destinationOffset + i] >> 8) & 0xFF);
                cb = (byte)(destination[destinationOffset + i] & 0xFF);

                // Complements of the two alphas weight the parts of each layer not covered by the
                // other.
                byte bca = (byte)(255 - ca);
                byte bsa = (byte)(255 - sa);

                // The alpha product is shared by the three channel formulas in the screen case.
                int sacaprod = sa * ca;

                // Doubled-multiply case when 2 * sr < sa, else screen, sa * ca - 2 * (ca - cr) *
                // (sa - sr), each plus the uncovered terms and shifted right by 8 as a near divide
                // by 255. For example, sr = 64, sa = 255, cr = 100, ca = 255 gives 12800 >> 8 =
                // 50.
                cr = (byte)((2 * sr < sa ? 2 * sr * cr + sr * bca + cr * bsa : sacaprod - (2 * (ca - cr) * (sa - sr)) + (sr * bca) + (cr * bsa) + 255) >> 8);
                cg = (byte)((2 * sg < sa ? 2 * sg * cg + sg * bca + cg * bsa : sacaprod - (2 * (ca - cg) * (sa - sg)) + (sg * bca) + (cg * bsa) + 255) >> 8);
                cb = (byte)((2 * sb < sa ? 2 * sb * cb + sb * bca + cb * bsa : sacaprod - (2 * (ca - cb) * (sa - sb)) + (sb * bca) + (cb * bsa) + 255) >> 8);

                // The result alpha is the union sa + ca - sa * ca / 255, worked after the colours
                // because those read the old ca.
                ca = (byte)(sa + ca - ((sa * ca + 255) >> 8));

                destination[destinationOffset + i] = (ca << 24) + (cr << 16) + (cg << 8) + cb;
            }
        }

        /// <summary>
        /// Same blend on four bytes per pixel, red, green, blue, alpha, at offset + 4 * i, with one
        /// coverage byte per pixel.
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

                cr = (byte)((2 * sr < sa ? 2 * sr * cr + sr * bca + cr * bsa : sacaprod - (2 * (ca - cr) * (sa - sr)) + (sr * bca) + (cr * bsa) + 255) >> 8);
                cg = (byte)((2 * sg < sa ? 2 * sg * cg + sg * bca + cg * bsa : sacaprod - (2 * (ca - cg) * (sa - sg)) + (sg * bca) + (cg * bsa) + 255) >> 8);
                cb = (byte)((2 * sb < sa ? 2 * sb * cb + sb * bca + cb * bsa : sacaprod - (2 * (ca - cb) * (sa - sb)) + (sb * bca) + (cb * bsa) + 255) >> 8);

                // Same alpha union as the packed overload.
                ca = (byte)(sa + ca - ((sa * ca + 255) >> 8));

                destination[destinationOffset + (4 * i)] = cr;
                destination[destinationOffset + (4 * i) + 1] = cg;
                destination[destinationOffset + (4 * i) + 2] = cb;
                destination[destinationOffset + (4 * i) + 3] = ca;
            }
        }
    }
}
