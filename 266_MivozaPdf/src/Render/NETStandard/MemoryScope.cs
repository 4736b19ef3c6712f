namespace Mivoza.Pdf.Render.NetStandard
{
    /// <summary>
    /// Screen-style blend: a + b - ab on premultiplied channels.
    /// </summary>
    internal class MemoryScope : ConfigManager
    {
        public MemoryScope()
        {
        }

        internal override void Blend32BitRow(int[] captionHandle, int lastColor, int filterSet, int[] userDataCollection, int line, byte[] childWindow, int lineDisposed)
        {
            byte cb, cg, cr, ca, sb, sg, sr, sa;

            for (int i = 0; i < filterSet; i++)
            {
                if (childWindow[lineDisposed + i] == 0)
                {
                    continue;
                }

                sa = (byte)((userDataCollection[line + i] >> 24) & 0xFF);
                sr = (byte)((userDataCollection[line + i] >> 16) & 0xFF);
                sg = (byte)((userDataCollection[line + i] >> 8) & 0xFF);
                sb = (byte)(userDataCollection[line + i] & 0xFF);

                // Partial coverage scales all source channels. The source is then premultiplied by
                // the masked alpha.
                if (childWindow[lineDisposed + i] < 255)
                {
                    sr = (byte)((sr * childWindow[lineDisposed + i] + 255) >> 8);
                    sg = (byte)((sg * childWindow[lineDisposed + i] + 255) >> 8);
                    sb = (byte)((sb * childWindow[lineDisposed + i] + 255) >> 8);
                    sa = (byte)((sa * childWindow[lineDisposed + i] + 255) >> 8);
                }

                if (sa == 0)
                {
                    continue;
                }

                byte tr = (byte)((sr * sa + 255) >> 8);
                byte tg = (byte)((sg * sa + 255) >> 8);
                byte tb = (byte)((sb * sa + 255) >> 8);

                ca = (byte)((captionHandle[lastColor + i] >> 24) & 0xFF);
                cr = (byte)((captionHandle[lastColor + i] >> 16) & 0xFF);
                cg = (byte)((captionHandle[lastColor + i] >> 8) & 0xFF);
                cb = (byte)(captionHandle[lastColor + i] & 0xFF);

                byte tcr = (byte)((cr * ca + 255) >> 8);
                byte tcg = (byte)((cg * ca + 255) >> 8);
                byte tcb = (byte)((cb * ca + 255) >> 8);

                // Screen never falls below either input. For example, 128 and 128 give 256 - 64 =
                // 192.
                cr = (byte)((tr + tcr - ((tr * tcr + 255) >> 8)));
                cg = (byte)((tg + tcg - ((tg * tcg + 255) >> 8)));
                cb = (byte)((tb + tcb - ((tb * tcb + 255) >> 8)));

                // Alpha uses the same screen formula as the colors.
                ca = (byte)(sa + ca - ((sa * ca + 255) >> 8));
                cr = (byte)System.Math.Min(255, (cr * 255 + ca / 2) / ca);
                cg = (byte)System.Math.Min(255, (cg * 255 + ca / 2) / ca);
                cb = (byte)System.Math.Min(255, (cb * 255 + ca / 2) / ca);

                captionHandle[lastColor + i] = (ca << 24) + (cr << 16) + (cg << 8) + cb;
            }
        }

        /// <summary>
        /// Byte form with R, G, B, A per pixel. It follows the same steps as the packed form.
        /// </summary>
        internal override void Blend32BitRow(byte[] captionHandle, int lastColor, int filterSet, byte[] userDataCollection, int line, byte[] childWindow, int lineDisposed)
        {
            byte cb, cg, cr, ca, sb, sg, sr, sa;
            for (int i = 0; i < filterSet; i++)
            {
                if (childWindow[lineDisposed + i] == 0)
                {
                    continue;
                }

                sr = userDataCollection[line + (4 * i)];
                sg = userDataCollection[line + (4 * i) + 1];
                sb = userDataCollection[line + (4 * i) + 2];
                sa = userDataCollection[line + (4 * i) + 3];

                if (childWindow[lineDisposed + i] < 255)
                {
                    sr = (byte)((sr * childWindow[lineDisposed + i] + 255) >> 8);
                    sg = (byte)((sg * childWindow[lineDisposed + i] + 255) >> 8);
                    sb = (byte)((sb * childWindow[lineDisposed + i] + 255) >> 8);
                    sa = (byte)((sa * childWindow[lineDisposed + i] + 255) >> 8);
                }

                if (sa == 0)
                {
                    continue;
                }

                byte tr = (byte)((sr * sa + 255) >> 8);
                byte tg = (byte)((sg * sa + 255) >> 8);
                byte tb = (byte)((sb * sa + 255) >> 8);

                cr = captionHandle[lastColor + (4 * i)];
                cg = captionHandle[lastColor + (4 * i) + 1];
                cb = captionHandle[lastColor + (4 * i) + 2];
                ca = captionHandle[lastColor + (4 * i) + 3];

                byte tcr = (byte)((cr * ca + 255) >> 8);
                byte tcg = (byte)((cg * ca + 255) >> 8);
                byte tcb = (byte)((cb * ca + 255) >> 8);

                // Same screen rule as the packed form.
                cr = (byte)(tr + tcr - ((tr * tcr + 255) >> 8));
                cg = (byte)(tg + tcg - ((tg * tcg + 255) >> 8));
                cb = (byte)(tb + tcb - ((tb * tcb + 255) >> 8));

                ca = (byte)(sa + ca - ((sa * ca + 255) >> 8));
                cr = (byte)System.Math.Min(255, (cr * 255 + ca / 2) / ca);
                cg = (byte)System.Math.Min(255, (cg * 255 + ca / 2) / ca);
                cb = (byte)System.Math.Min(255, (cb * 255 + ca / 2) / ca);

                captionHandle[lastColor + (4 * i)] = cr;
                captionHandle[lastColor + (4 * i) + 1] = cg;
                captionHandle[lastColor + (4 * i) + 2] = cb;
                captionHandle[lastColor + (4 * i) + 3] = ca;
            }
        }
    }
}
