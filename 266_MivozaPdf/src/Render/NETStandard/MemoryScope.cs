/*
 * Blends source pixels into a destination row in place with the screen formula, t + c - t * c /
 * 255, on premultiplied colour. Both layers are multiplied by their alphas, screened, and then
 * divided by the new union alpha to give straight colour back. Coverage scales all four source
 * channels before that multiply. The two Blend32BitRow overrides differ only in packed-int versus
 * four-byte RGBA layout.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    internal class MemoryScope : ConfigManager
    {
        public MemoryScope()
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

                // (s * c + 255) >> 8 approximates s * c / 255, and at coverage 255 it would return
                // s unchanged, so that case is skipped.
                if (coverage[coverageOffset + i] < 255)
                {
                    sr = (byte)((sr * coverage[coverageOffset + i] + 255) >> 8);
                    sg = (byte)((sg * coverage[coverageOffset + i] + 255) >> 8);
                    sb = (byte)((sb * coverage[coverageOffset + i] + 255) >> 8);
                    sa = (byte)((sa * coverage[coverageOffset + i] + 255) >> 8);
                }

                // Skipping zero alpha here also keeps the union alpha above zero for the division
                // below.
                if (sa == 0)
                {
                    continue;
                }

                // Premultiplies the coverage-scaled source colour by the coverage-scaled alpha.
                byte tr = (byte)((sr * sa + 255) >> 8);
                byte tg = (byte)((sg * sa + 255) >> 8);
                byte tb = (byte)((sb * sa + 255) >> 8);

                ca = (byte)((destination[destinationOffset + i] >> 24) & 0xFF);
                cr = (byte)((destination[destinationOffset + i] >> 16) & 0xFF);
                cg = (byte)((destination[destinationOffset + i] >> 8) & 0xFF);
                cb = (byte)(destination[destinationOffset + i] & 0xFF);

                // The backdrop is premultiplied the same way, so the screen works on comparable
                // values.
                byte tcr = (byte)((cr * ca + 255) >> 8);
                byte tcg = (byte)((cg * ca + 255) >> 8);
                byte tcb = (byte)((cb * ca + 255) >> 8);

                // Screen on premultiplied bytes; for example 128 and 128 give 256 - 64 = 192. The
                // result never falls below the larger input.
                cr = (byte)((tr + tcr - ((tr * tcr + 255) >> 8)));
                cg = (byte)((tg + tcg - ((tg * tcg + 255) >> 8)));
                cb = (byte)((tb + tcb - ((tb * tcb + 255) >> 8)));

                // With sa at least 1, sa * ca + 255 is below 256 * (sa + ca), so the union stays
                // above zero; for example sa = 128 and ca = 0 give 128.
                ca = (byte)(sa + ca - ((sa * ca + 255) >> 8));
                // Divides by the new alpha with rounding (adding half the divisor) and clamps at
                // 255. For example, premultiplied 192 over alpha 192 gives 49056 / 192 = 255.
                cr = (byte)System.Math.Min(255, (cr * 255 + ca / 2) / ca);
                cg = (byte)System.Math.Min(255, (cg * 255 + ca / 2) / ca);
                cb = (byte)System.Math.Min(255, (cb * 255 + ca / 2) / ca);

                destination[destinationOffset + i] = (ca << 24) + (cr << 16) + (cg << 8) + cb;
            }
        }

        /// <summary>
        /// Byte overload: four bytes per pixel, red, green, blue, alpha, at offset + 4 * i, with
        /// one coverage byte per pixel.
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

                byte tr = (byte)((sr * sa + 255) >> 8);
                byte tg = (byte)((sg * sa + 255) >> 8);
                byte tb = (byte)((sb * sa + 255) >> 8);

                // The backdrop is read in the same byte order and rewritten in place below.
                cr = destination[destinationOffset + (4 * i)];
                cg = destination[destinationOffset + (4 * i) + 1];
                cb = destination[destinationOffset + (4 * i) + 2];
                ca = destination[destinationOffset + (4 * i) + 3];

                byte tcr = (byte)((cr * ca + 255) >> 8);
                byte tcg = (byte)((cg * ca + 255) >> 8);
                byte tcb = (byte)((cb * ca + 255) >> 8);

                cr = (byte)(tr + tcr - ((tr * tcr + 255) >> 8));
                cg = (byte)(tg + tcg - ((tg * tcg + 255) >> 8));
                cb = (byte)(tb + tcb - ((tb * tcb + 255) >> 8));

                // The union alpha is computed before the three divisions that depend on it.
                ca = (byte)(sa + ca - ((sa * ca + 255) >> 8));
                cr = (byte)System.Math.Min(255, (cr * 255 + ca / 2) / ca);
                cg = (byte)System.Math.Min(255, (cg * 255 + ca / 2) / ca);
                cb = (byte)System.Math.Min(255, (cb * 255 + ca / 2) / ca);

                destination[destinationOffset + (4 * i)] = cr;
                destination[destinationOffset + (4 * i) + 1] = cg;
                destination[destinationOffset + (4 * i) + 2] = cb;
                destination[destinationOffset + (4 * i) + 3] = ca;
            }
        }
    }
}
