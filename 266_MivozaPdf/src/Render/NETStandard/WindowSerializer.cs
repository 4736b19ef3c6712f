/*
 * Blends source pixels into a destination row in place with the multiply formula on premultiplied
 * colour. Coverage scales only the source alpha. The colour is premultiplied by that alpha and
 * multiplied with the premultiplied backdrop, with uncovered parts of each layer added, and the
 * result is divided back by the union alpha. The two Blend32BitRow overrides differ only in
 * packed-int versus four-byte RGBA layout.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    internal class WindowSerializer : ConfigManager
    {
        public WindowSerializer()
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

                // Only alpha is masked, and coverage reaches the colour through the premultiply.
                // At 255 the scaling would return sa unchanged, so it is skipped.
                if (coverage[coverageOffset + i] < 255)
                {
                    sa = (byte)((sa * coverage[coverageOffset + i] + 255) >> 8);
                }

                // Zero alpha adds nothing, and skipping it keeps the later divisor nonzero.
                if (sa == 0)
                {
                    continue;
                }

                // Premultiplies the source colour; for example 255 at alpha 128 gives (32640 +
                // 255) >> 8 = 128.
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

                // The complements weight each layer where the other does not cover.
                byte bsa = (byte)(255 - sa);
                byte bca = (byte)(255 - ca);

                // Multiply plus uncovered terms, shifted right by 8 as a near divide by 255. For
                // example, 128 and 128 with both alphas 255 give 16639 >> 8 = 64.
                cr = (byte)((tr * tcr + tr * bca + tcr * bsa + 255) >> 8);
                cg = (byte)((tg * tcg + tg * bca + tcg * bsa + 255) >> 8);
                cb = (byte)((tb * tcb + tb * bca + tcb * bsa + 255) >> 8);

                // Union alpha sa + ca - sa * ca / 255; for example 128 over 128 gives 192.
                ca = (byte)(sa + ca - ((sa * ca + 255) >> 8));

                // Back to straight colour by dividing by the new alpha, which is above zero here.
                cr = (byte)System.Math.Min(255, (cr * 255 + (ca >> 1)) / ca);
                cg = (byte)System.Math.Min(255, (cg * 255 + (ca >> 1)) / ca);
                cb = (byte)System.Math.Min(255, (cb * 255 + (ca >> 1)) / ca);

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

                byte bsa = (byte)(255 - sa);
                byte bca = (byte)(255 - ca);

                // Same multiply as the packed overload, on the premultiplied byte values.
                cr = (byte)((tr * tcr + tr * bca + tcr * bsa + 255) >> 8);
                cg = (byte)((tg * tcg + tg * bca + tcg * bsa + 255) >> 8);
                cb = (byte)((tb * tcb + tb * bca + tcb * bsa + 255) >> 8);

                ca = (byte)(sa + ca - ((sa * ca + 255) >> 8));

                // Rounded divide by the new alpha, clamped at 255; for example 64 over alpha 255
                // gives 16447 / 255 = 64.
                cr = (byte)System.Math.Min(255, (cr * 255 + (ca >> 1)) / ca);
                cg = (byte)System.Math.Min(255, (cg * 255 + (ca >> 1)) / ca);
                cb = (byte)System.Math.Min(255, (cb * 255 + (ca >> 1)) / ca);

                destination[destinationOffset + (4 * i)] = cr;
                destination[destinationOffset + (4 * i) + 1] = cg;
                destination[destinationOffset + (4 * i) + 2] = cb;
                destination[destinationOffset + (4 * i) + 3] = ca;
            }
        }
    }
}
