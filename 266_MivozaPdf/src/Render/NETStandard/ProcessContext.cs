using System;

namespace Mivoza.Pdf.Render.NetStandard
{
    /// <summary>
    /// Darken blend: each overlapping channel takes the smaller of Sc*Ab and Dc*As.
    /// </summary>
    internal class ProcessContext : ConfigManager
    {
        public ProcessContext()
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

                    // Coverage below 255 premultiplies all four layer channels; a zero result
                    // alpha then skips the pixel.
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

                        byte backdropAlpha = (byte)(0xff - destinationAlpha);
                        byte sourceBackdropAlpha = (byte)(0xff - sourceAlpha);

                        // The minimum covers the overlap, and the two complement terms add the
                        // parts only one layer covers. The +0xff then >> 8 divides by about 255
                        // with rounding up, so the byte cast stays within 0..255.
                        destinationBlue = (byte)((Math.Min(sourceBlue * destinationAlpha, destinationBlue * sourceAlpha) + (sourceBlue * backdropAlpha + destinationBlue * sourceBackdropAlpha) + 0xff) >> 8);
                        destinationGreen = (byte)((Math.Min(sourceGreen * destinationAlpha, destinationGreen * sourceAlpha) + (sourceGreen * backdropAlpha + destinationGreen * sourceBackdropAlpha) + 0xff) >> 8);
                        destinationRed = (byte)((Math.Min(sourceRed * destinationAlpha, destinationRed * sourceAlpha) + (sourceRed * backdropAlpha + destinationRed * sourceBackdropAlpha) + 0xff) >> 8);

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
        /// Byte RGBA form: pixel i starts at offset i * 4.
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

                        byte backdropAlpha = (byte)(0xff - destinationAlpha);
                        byte sourceBackdropAlpha = (byte)(0xff - sourceAlpha);
                        destinationBlue = (byte)((Math.Min(sourceBlue * destinationAlpha, destinationBlue * sourceAlpha) + ((sourceBlue * backdropAlpha) + (destinationBlue * sourceBackdropAlpha)) + 0xff) >> 8);
                        destinationGreen = (byte)((Math.Min(sourceGreen * destinationAlpha, destinationGreen * sourceAlpha) + ((sourceGreen * backdropAlpha) + (destinationGreen * sourceBackdropAlpha)) + 0xff) >> 8);
                        destinationRed = (byte)((Math.Min(sourceRed * destinationAlpha, destinationRed * sourceAlpha) + ((sourceRed * backdropAlpha) + (destinationRed * sourceBackdropAlpha)) + 0xff) >> 8);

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
