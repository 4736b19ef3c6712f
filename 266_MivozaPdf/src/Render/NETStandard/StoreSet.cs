using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.Core.Fonts;
using Mivoza.Pdf.Services;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal class StoreSet
    {
        private byte[] addressPosition;
        private QueueCollection activeWrapper;

        internal StoreSet(QueueCollection addressPosition)
        {
            this.activeWrapper = addressPosition;
            this.addressPosition = new byte[32];
        }

        private void ExtractProcess(Stream addressPosition, uint[] activeWrapper, int activeSyncObject, GlyphDefinition previousValues, PdfMatrix handlerLength)
        {
            if (activeSyncObject < 0 || activeSyncObject >= activeWrapper.Length)
            {
                return;
            }

            addressPosition.Seek(activeWrapper[activeSyncObject], SeekOrigin.Begin);

            short length = PdfNumberReader.ReadShort(addressPosition, this.addressPosition);

            if (length <= 0 || length > 128)
            {
                return;
            }

            short xmin = PdfNumberReader.ReadShort(addressPosition, this.addressPosition);
            short ymin = PdfNumberReader.ReadShort(addressPosition, this.addressPosition);
            short xmax = PdfNumberReader.ReadShort(addressPosition, this.addressPosition);
            short ymax = PdfNumberReader.ReadShort(addressPosition, this.addressPosition);

            PdfPoint[] points = { new PdfPoint(), new PdfPoint(), new PdfPoint(), new PdfPoint() };

            int i = 0;

            ushort[] endPoints = new ushort[length];
            for (i = 0; i < length; ++i)
            {
                endPoints[i] = PdfNumberReader.ReadUShort(addressPosition, this.addressPosition);
            }

            int programLength = PdfNumberReader.ReadUShort(addressPosition, this.addressPosition);
            addressPosition.Seek(programLength, SeekOrigin.Current);

            int pointsNumber = endPoints[endPoints.Length - 1] + 1;

            PdfPoint[] outlinePoints = new PdfPoint[pointsNumber + 4];
            byte[] flags = new byte[pointsNumber + 4];

            for (i = 0; i < pointsNumber; ++i)
            {
                byte flag = (byte)PdfNumberReader.ReadByte(addressPosition);
                flags[i] = flag;
                outlinePoints[i] = new PdfPoint();
                if ((flags[i] & 0x8) == 0x8)
                {
                    for (var repeat = (byte)PdfNumberReader.ReadByte(addressPosition); repeat > 0; repeat--)
                    {
                        i++;
                        if (i < pointsNumber)
                        {
                            flags[i] = flag;
                            outlinePoints[i] = new PdfPoint();
                        }
                    }
                }
            }

            int deltaX = 0;
            int Px = 0;
            for (i = 0; i < pointsNumber; ++i)
            {
                deltaX = 0;
                if ((flags[i] & 0x2) != 0)
                {
                    deltaX = PdfNumberReader.ReadByte(addressPosition);
                    if ((flags[i] & 0x10) == 0)
                    {
                        deltaX = -deltaX;
                    }
                }
                else if ((flags[i] & 0x10) == 0)
                {
                    deltaX = PdfNumberReader.ReadShort(addressPosition, this.addressPosition);
                }

                Px = Px + deltaX;
                outlinePoints[i].X = (double)Px;
                flags[i] = (byte)(flags[i] & ~0x12);
            }

            int deltaY = 0;
            int Py = 0;
            for (i = 0; i < pointsNumber; ++i)
            {
                deltaY = 0;
                if ((flags[i] & 0x4) != 0)
                {
                    deltaY = PdfNumberReader.ReadByte(addressPosition);
                    if ((flags[i] & 0x20) == 0)
                    {
                        deltaY = -deltaY;
                    }
                }
                else if ((flags[i] & 0x20) == 0)
                {
                    deltaY = PdfNumberReader.ReadShort(addressPosition, this.addressPosition);
                }

                Py = Py + deltaY;
                outlinePoints[i].Y = (double)Py;
                flags[i] = (byte)(flags[i] & ~0x12);
            }

            Array.Copy(points, 0, outlinePoints, pointsNumber, 4);

            pointsNumber = pointsNumber + 4;

            if (points[0].X != 0)
            {
                var delta = points[0].X;

                for (i = 0; i < pointsNumber; ++i)
                {
                    outlinePoints[i].X -= delta;
                }
            }

            if (handlerLength != null)
            {
                handlerLength.TransformPoints(outlinePoints);
            }

            try
            {
                GraphicPath currntPath = DisconnectOutline(endPoints, outlinePoints, flags);
                previousValues.Paths.Add(currntPath);
            }
            catch
            {
            }
        }

        private void DeleteBuilder(Stream addressPosition, uint[] activeWrapper, GlyphDefinition activeSyncObject)
        {
            OtfCompositeGlyph glyph = null;
            ushort flags = 0;
            List<OtfCompositeGlyph> components = new List<OtfCompositeGlyph>();

            short xmin = PdfNumberReader.ReadShort(addressPosition, this.addressPosition);
            short ymin = PdfNumberReader.ReadShort(addressPosition, this.addressPosition);
            short xmax = PdfNumberReader.ReadShort(addressPosition, this.addressPosition);
            short ymax = PdfNumberReader.ReadShort(addressPosition, this.addressPosition);

            do
            {
                glyph = new OtfCompositeGlyph();
                components.Add(glyph);
                flags = PdfNumberReader.ReadUShort(addressPosition, this.addressPosition);
                glyph.Flags = flags;
                glyph.GlyphIndex = PdfNumberReader.ReadUShort(addressPosition, this.addressPosition);
                glyph.XScale = 1;
                glyph.YScale = 1;

                if ((flags & 1) == 1)
                {
                    glyph.Argument1 = PdfNumberReader.ReadShort(addressPosition, this.addressPosition);
                    glyph.Argument2 = PdfNumberReader.ReadShort(addressPosition, this.addressPosition);
                }
                else
                {
                    glyph.Argument1 = (sbyte)PdfNumberReader.ReadByte(addressPosition);
                    glyph.Argument2 = (sbyte)PdfNumberReader.ReadByte(addressPosition);
                }

                if ((flags & 8) == 8)
                {
                    glyph.XScale = PdfNumberReader.ReadF2Dot14(addressPosition, this.addressPosition);
                    glyph.YScale = glyph.XScale;
                }
                else if ((flags & 64) == 64)
                {
                    glyph.XScale = PdfNumberReader.ReadF2Dot14(addressPosition, this.addressPosition);
                    glyph.YScale = PdfNumberReader.ReadF2Dot14(addressPosition, this.addressPosition);
                }
                else if ((flags & 128) == 128 || flags == 4367)
                {
                    glyph.XScale = PdfNumberReader.ReadF2Dot14(addressPosition, this.addressPosition);
                    glyph.Scale01 = PdfNumberReader.ReadF2Dot14(addressPosition, this.addressPosition);
                    glyph.Scale10 = PdfNumberReader.ReadF2Dot14(addressPosition, this.addressPosition);
                    glyph.YScale = PdfNumberReader.ReadF2Dot14(addressPosition, this.addressPosition);
                }
            }
            while ((flags & 32) != 0);

            double a, b, c, d, x, y;

            a = 1; b = 0; c = 0; d = 1; x = 0; y = 0;

            for (int i = 0; i < components.Count; i++)
            {
                glyph = components[i];

                a = 1; b = 0; c = 0; d = 1; x = 0; y = 0;

                if ((glyph.Flags & 0x2) == 0x2)
                {
                    x = glyph.Argument1; y = glyph.Argument2;
                }

                if ((glyph.Flags & 0x8) == 0x8 || (glyph.Flags & 0x40) == 0x40)
                {
                    a = glyph.XScale; d = glyph.YScale;
                }

                if ((glyph.Flags & 0x80) == 0x80 || glyph.Flags == 4367)
                {
                    x = glyph.Argument1; y = glyph.Argument2;
                    a = glyph.XScale; b = glyph.Scale01; c = glyph.Scale10; d = glyph.YScale;
                }

                PdfMatrix matrix = new PdfMatrix(a, b, c, d, x, y);

                ExtractProcess(addressPosition, activeWrapper, glyph.GlyphIndex, activeSyncObject, matrix);
            }
        }

        private GraphicPath DisconnectOutline(ushort[] addressPosition, PdfPoint[] activeWrapper, byte[] activeSyncObject)
        {

            GraphicPath currentPath = new GraphicPath(new GraphicPathItem() { ItemCommand = PsCommands.ClosePath, Points = new double[0] });

            double X;
            double Y;

            double Px;
            double Py;

            double cx;
            double cy;

            double Sx;
            double Sy;

            double Cx;
            double Cy;

            int single = 0;

            for (int s = 0; s < addressPosition.Length; s++)
            {
                int len;
                int j;
                byte flag;

                bool reposition = true;

                j = addressPosition[s];

                X = activeWrapper[single].X;
                Y = activeWrapper[single].Y;
                Px = activeWrapper[j].X;
                Py = activeWrapper[j].Y;
                Sx = X;
                Sy = Y;

                flag = (byte)(activeSyncObject[single] & 3);

                if (flag == 2)
                {
                    return null;
                }

                if (flag == 0)
                {
                    if ((activeSyncObject[j] & 3) == 1)
                    {
                        X = Px;
                        Y = Py;
                        j--;
                    }
                    else
                    {
                        X = (X + Px) / 2;
                        Y = (Y + Py) / 2;
                        Px = X;
                        Py = Y;
                    }

                    single--;
                }

                currentPath.SortAspect(X, Y);

                while (single < j)
                {
                    single++;

                    flag = (byte)(activeSyncObject[single] & 3);

                    if (flag == 1)
                    {
                        currentPath.ResolveOptions(activeWrapper[single].X, activeWrapper[single].Y);
                        continue;
                    }

                    if (flag == 0)
                    {
                        bool draw = false;

                        Sx = activeWrapper[single].X;
                        Sy = activeWrapper[single].Y;

                        while (single < j)
                        {
                            single++;

                            flag = (byte)(activeSyncObject[single] & 3);

                            cx = activeWrapper[single].X;
                            cy = activeWrapper[single].Y;

                            if (flag == 1)
                            {
                                currentPath.SortDrive(Sx, Sy, cx, cy);
                                draw = true;
                                break;
                            }
                            else if (flag == 0)
                            {
                                Cx = (Sx + cx) / 2;
                                Cy = (Sy + cy) / 2;
                                currentPath.SortDrive(Sx, Sy, Cx, Cy);
                                Sx = cx;
                                Sy = cy;
                            }
                            else
                            {
                                return null;
                            }
                        }

                        if (draw)
                        {
                            continue;
                        }

                        currentPath.SortDrive(Sx, Sy, X, Y);

                        reposition = false;
                        break;
                    }

                    if (single + 1 > j || (activeSyncObject[single + 1] & 3) != 2)
                    {
                        return null;
                    }

                    single += 2;

                    double c0x = activeWrapper[single - 2].X;
                    double c0y = activeWrapper[single - 2].Y;
                    double c1x = activeWrapper[single - 1].X;
                    double c1y = activeWrapper[single - 1].Y;

                    if (single <= j)
                    {
                        double c2x = activeWrapper[single].X;
                        double c2y = activeWrapper[single].Y;

                        currentPath.OrderTemplate(c0x, c0y, c1x, c1y, c2x, c2y);
                    }
                    else
                    {
                        currentPath.OrderTemplate(c0x, c0y, c1x, c1y, X, Y);
                        reposition = false;
                        break;
                    }
                }

                if (reposition)
                {
                    currentPath.ResolveOptions(X, Y);
                }

                single = addressPosition[s] + 1;
            }

            currentPath.NavigateWindow();
            currentPath.RemovePlugin();

            return currentPath;
        }
    }
}
