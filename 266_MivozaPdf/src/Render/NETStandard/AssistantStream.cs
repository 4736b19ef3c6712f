using System;

namespace Mivoza.Pdf.Render.NetStandard
{
    /// <summary>
    /// Difference blend on premultiplied channels.
    /// </summary>
    internal class AssistantStream : ConfigManager
    {
        public AssistantStream()
        {
        }

        internal override void Blend32BitRow(int[] captionHandle, int lastColor, int filterSet, int[] userDataCollection, int line, byte[] childWindow, int lineDisposed)
        {
            byte sourceAlpha, destinationAlpha, sourceRed, sourceGreen, sourceBlue, destinationRed, destinationGreen, destinationBlue;
            int i;

            for (i = 0; i < filterSet; i++)
            {
                #region mask

                if (childWindow[lineDisposed + i] != 0)
                {
                    #endregion

                    #region shape

                    sourceAlpha = (byte)((userDataCollection[line + i] >> 24) & 0xff);
                    sourceRed = (byte)((userDataCollection[line + i] >> 16) & 0xff);
                    sourceGreen = (byte)((userDataCollection[line + i] >> 8) & 0xff);
                    sourceBlue = (byte)((userDataCollection[line + i]) & 0xff);

                    if (childWindow[lineDisposed + i] < 0xff)
                    {
                        sourceRed = (byte)((sourceRed * childWindow[lineDisposed + i] + 0xff) >> 8);
                        sourceGreen = (byte)((sourceGreen * childWindow[lineDisposed + i] + 0xff) >> 8);
                        sourceBlue = (byte)((sourceBlue * childWindow[lineDisposed + i] + 0xff) >> 8);
                        sourceAlpha = (byte)((sourceAlpha * childWindow[lineDisposed + i] + 0xff) >> 8);
                    }

                    if (sourceAlpha != 0)
                    {
                        destinationAlpha = (byte)((captionHandle[lastColor + i] >> 24) & 0xff);
                        destinationRed = (byte)((captionHandle[lastColor + i] >> 16) & 0xff);
                        destinationGreen = (byte)((captionHandle[lastColor + i] >> 8) & 0xff);
                        destinationBlue = (byte)((captionHandle[lastColor + i]) & 0xff);

                        // Sc + Dc - 2*min(Sc*Ab, Dc*As)/255. For example, with both alphas 255, Sc
                        // 200 and Dc 50, this gives 250 - 100 = 150.
                        destinationBlue = (byte)(sourceBlue + destinationBlue - ((2 * Math.Min(sourceBlue * destinationAlpha, destinationBlue * sourceAlpha)) + 0xff >> 8));
                        destinationGreen = (byte)(sourceGreen + destinationGreen - ((2 * Math.Min(sourceGreen * destinationAlpha, destinationGreen * sourceAlpha)) + 0xff >> 8));
                        destinationRed = (byte)(sourceRed + destinationRed - ((2 * Math.Min(sourceRed * destinationAlpha, destinationRed * sourceAlpha)) + 0xff >> 8));

                        destinationAlpha = (byte)(sourceAlpha + destinationAlpha - ((sourceAlpha * destinationAlpha + 0xff) >> 8));

                        captionHandle[lastColor + i] = (destinationAlpha << 24) + (destinationRed << 16) + (destinationGreen << 8) + destinationBlue;
                    }

                    #endregion

                    #region mask

                }

                #endregion
            }
        }

        /// <summary>
        /// Byte RGBA form of the difference blend: pixel i starts at offset i * 4.
        /// </summary>
        internal override void Blend32BitRow(byte[] captionHandle, int lastColor, int filterSet, byte[] userDataCollection, int line, byte[] childWindow, int lineDisposed)
        {
            byte sourceAlpha, destinationAlpha, sourceRed, sourceGreen, sourceBlue, destinationRed, destinationGreen, destinationBlue;
            int i;

            for (i = 0; i < filterSet; i++)
            {
                #region mask

                if (childWindow[lineDisposed + i] != 0)
                {
                    #endregion

                    #region shape

                    sourceAlpha = userDataCollection[line + (i << 2) + 3];
                    sourceRed = userDataCollection[line + (i << 2)];
                    sourceGreen = userDataCollection[line + (i << 2) + 1];
                    sourceBlue = userDataCollection[line + (i << 2) + 2];

                    if (childWindow[lineDisposed + i] < 0xff)
                    {
                        sourceRed = (byte)((sourceRed * childWindow[lineDisposed + i] + 0xff) >> 8);
                        sourceGreen = (byte)((sourceGreen * childWindow[lineDisposed + i] + 0xff) >> 8);
                        sourceBlue = (byte)((sourceBlue * childWindow[lineDisposed + i] + 0xff) >> 8);
                        sourceAlpha = (byte)((sourceAlpha * childWindow[lineDisposed + i] + 0xff) >> 8);
                    }

                    if (sourceAlpha != 0)
                    {
                        destinationRed = captionHandle[lastColor + (i << 2)];
                        destinationGreen = captionHandle[lastColor + (i << 2) + 1];
                        destinationBlue = captionHandle[lastColor + (i << 2) + 2];
                        destinationAlpha = captionHandle[lastColor + (i << 2) + 3];

                        destinationBlue = (byte)(sourceBlue + destinationBlue - ((2 * Math.Min(sourceBlue * destinationAlpha, destinationBlue * sourceAlpha)) + 0xff >> 8));
                        destinationGreen = (byte)(sourceGreen + destinationGreen - ((2 * Math.Min(sourceGreen * destinationAlpha, destinationGreen * sourceAlpha)) + 0xff >> 8));
                        destinationRed = (byte)(sourceRed + destinationRed - ((2 * Math.Min(sourceRed * destinationAlpha, destinationRed * sourceAlpha)) + 0xff >> 8));

                        destinationAlpha = (byte)(sourceAlpha + destinationAlpha - ((sourceAlpha * destinationAlpha + 0xff) >> 8));

                        captionHandle[lastColor + (i << 2)] = destinationRed;
                        captionHandle[lastColor + (i << 2) + 1] = destinationGreen;
                        captionHandle[lastColor + (i << 2) + 2] = destinationBlue;
                        captionHandle[lastColor + (i << 2) + 3] = destinationAlpha;
                    }

                    #endregion

                    #region mask

                }

                #endregion
            }
        }
    }
}
