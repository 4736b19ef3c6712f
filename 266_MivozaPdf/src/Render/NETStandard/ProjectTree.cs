namespace Mivoza.Pdf.Render.NetStandard
{
    /// <summary>
    /// Colour-burn style blend, in the same premultiplied integer form as the other modes.
    /// </summary>
    internal class ProjectTree : ConfigManager
    {
        public ProjectTree()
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

                        byte backdropAlpha = (byte)(0xff - destinationAlpha);
                        byte sourceBackdropAlpha = (byte)(0xff - sourceAlpha);
                        int shapeBlue = destinationBlue * sourceAlpha;
                        int shapeGreen = destinationGreen * sourceAlpha;
                        int shapeRed = destinationRed * sourceAlpha;
                        int paintedBlue = (sourceBlue * destinationAlpha) + shapeBlue;
                        int paintedGreen = (sourceGreen * destinationAlpha) + shapeGreen;
                        int paintedRed = (sourceRed * destinationAlpha) + shapeRed;
                        int paintedAlpha = sourceAlpha * destinationAlpha;

                        //for blue
                        destinationBlue =
                            (byte)
                            (paintedBlue >= paintedAlpha
                            ? (paintedAlpha + (sourceBlue * backdropAlpha) + (destinationBlue * sourceBackdropAlpha) + 255) >> 8
                            : (shapeBlue / (0xff - (sourceBlue << 0x8) / sourceAlpha))
                            + ((sourceBlue * backdropAlpha) + (destinationBlue * sourceBackdropAlpha) + 255 >> 8));

                        //for green
                        destinationGreen =
                            (byte)
                            (paintedGreen >= paintedAlpha
                            ? (paintedAlpha + (sourceGreen * backdropAlpha) + (destinationGreen * sourceBackdropAlpha) + 255) >> 8
                            : (shapeGreen / (0xff - (sourceGreen << 0x8) / sourceAlpha))
                            + ((sourceGreen * backdropAlpha) + (destinationGreen * sourceBackdropAlpha) + 255 >> 8));

                        //for red
                        destinationRed =
                            (byte)
                            (paintedRed >= paintedAlpha
                            ? (paintedAlpha + (sourceRed * backdropAlpha) + (destinationRed * sourceBackdropAlpha) + 255) >> 8
                            : (shapeRed / (0xff - (sourceRed << 0x8) / sourceAlpha))
                            + ((sourceRed * backdropAlpha) + (destinationRed * sourceBackdropAlpha) + 255 >> 8));

                        // Same rounded alpha union as the other modes.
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
        /// Byte RGBA form of the same blend: pixel i starts at offset i * 4.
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
                        int shapeBlue = destinationBlue * sourceAlpha;
                        int shapeGreen = destinationGreen * sourceAlpha;
                        int shapeRed = destinationRed * sourceAlpha;
                        int paintedBlue = (sourceBlue * destinationAlpha) + shapeBlue;
                        int paintedGreen = (sourceGreen * destinationAlpha) + shapeGreen;
                        int paintedRed = (sourceRed * destinationAlpha) + shapeRed;
                        int paintedAlpha = sourceAlpha * destinationAlpha;

                        //for blue
                        destinationBlue =
                            (byte)
                            (paintedBlue >= paintedAlpha
                            ? (paintedAlpha + (sourceBlue * backdropAlpha) + (destinationBlue * sourceBackdropAlpha) + 255) >> 8
                            : (shapeBlue / (0xff - (sourceBlue << 0x8) / sourceAlpha))
                            + ((sourceBlue * backdropAlpha) + (destinationBlue * sourceBackdropAlpha) + 255 >> 8));

                        //for green
                        destinationGreen =
                            (byte)
                            (paintedGreen >= paintedAlpha
                            ? (paintedAlpha + (sourceGreen * backdropAlpha) + (destinationGreen * sourceBackdropAlpha) + 255) >> 8
                            : (shapeGreen / (0xff - (sourceGreen << 0x8) / sourceAlpha))
                            + ((sourceGreen * backdropAlpha) + (destinationGreen * sourceBackdropAlpha) + 255 >> 8));

                        //for red
                        destinationRed =
                            (byte)
                            (paintedRed >= paintedAlpha
                            ? (paintedAlpha + (sourceRed * backdropAlpha) + (destinationRed * sourceBackdropAlpha) + 255) >> 8
                            : (shapeRed / (0xff - (sourceRed << 0x8) / sourceAlpha))
                            + ((sourceRed * backdropAlpha) + (destinationRed * sourceBackdropAlpha) + 255 >> 8));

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
