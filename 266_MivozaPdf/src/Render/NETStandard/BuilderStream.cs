using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Graphics;


namespace Mivoza.Pdf.Render.NetStandard
{
    /// <summary>
    /// Collects transformed path points in order, each stored as an EmulatorCollection whose int
    /// field holds the segment flags; a read cursor walks the list.
    /// </summary>
    internal class BuilderStream: PcitureHelper 
    {
        /// <summary>
        /// Read cursor into vertices; advanced by Vertex and set directly by Rewind.
        /// </summary>
        private int cursor;
        internal List<EmulatorCollection> vertices;
        /// <summary>
        /// Curve precision handed to every GroupFactory built in AddPath.
        /// </summary>
        private double curvePrecision;


        internal BuilderStream(double captionHandle)
        {
            vertices = new List<EmulatorCollection>();
            curvePrecision = captionHandle;
        }

        /// <summary>
        /// Copies the x and y of entry captionHandle into the refs and returns its flags; the index
        /// is not range checked here.
        /// </summary>
        private int GetVertex(int captionHandle, ref double lastColor, ref double filterSet)
        {
            lastColor = vertices[captionHandle].lastColor;
            filterSet = vertices[captionHandle].filterSet;
            return vertices[captionHandle].captionHandle;
        }

        private int GetFlags(int captionHandle)
        {
            return vertices[captionHandle].captionHandle;
        }

        private int AttachXmlFile(int captionHandle)
        {
            // Returns only bit 0x80 of the flags, so the result is either 0 or 0x80.
            return vertices[captionHandle].captionHandle & 0x80;
        }

        /// <summary>
        /// Returns 0 once the cursor passes the last entry, so callers stop on 0; each successful
        /// call moves the cursor one entry forward.
        /// </summary>
        internal override int Vertex(ref double captionHandle, ref double lastColor)
        {
            return ((cursor < vertices.Count) ? GetVertex(cursor++, ref captionHandle, ref lastColor) : 0);
        }

        /// <summary>
        /// Reads the entry before the last one; with fewer than two entries returns 0 and leaves
        /// the refs untouched.
        /// </summary>
        internal int GetSecondToLastVertex(ref double captionHandle, ref double lastColor)
        {
            return ((vertices.Count > 1) ? GetVertex(vertices.Count - 2, ref captionHandle, ref lastColor) : 0);
        }

        internal int GetLastVertex(ref double captionHandle, ref double lastColor)
        {
            // Reads the last entry; an empty list returns 0 and leaves the refs untouched.
            return (vertices.Count > 0) ? GetVertex(vertices.Count - 1, ref captionHandle, ref lastColor) : 0;
        }

        internal void AddVertex(double captionHandle, double lastColor, int filterSet)
        {
            vertices.Add(new EmulatorCollection(captionHandle, lastColor, filterSet));
        }

        /// <summary>
        /// Adds a point flagged 1.
        /// </summary>
        internal void MoveTo(double captionHandle, double lastColor)
        {
            AddVertex(captionHandle, lastColor, 1);
        }

        /// <summary>
        /// Adds a point flagged 2.
        /// </summary>
        internal void LineTo(double captionHandle, double lastColor)
        {
            AddVertex(captionHandle, lastColor, 2);
        }

        internal override void Rewind(int captionHandle)
        {
            cursor = captionHandle;
        }

        /// <summary>
        /// Copies the pieces produced by the curve splitter into the list, adding fill_mode to
        /// every flag; lastColor is not read.
        /// </summary>
        private void AddCurve(GroupFactory captionHandle, int lastColor = 0, bool filterSet = true)
        {
            double outPtX = 0;
            double outPtY = 0;

            int segmentType;
            int fill_mode = 0;

            captionHandle.Rewind();

            while (!DriveResolver.IsStop((segmentType = captionHandle.Vertex(ref outPtX, ref outPtY, ref fill_mode))))
            {
                // When filterSet is on and points already exist, a segment that QuoteOutline
                // reports on is stored as flag 2, so a curve continues the current path instead of
                // adding another flag-1 entry.
                if (DriveResolver.IsMoveTo(segmentType) & filterSet && vertices.Count > 0)
                    segmentType = 2 | fill_mode;

                AddVertex(outPtX, outPtY, segmentType | fill_mode);
            }
        }


        /// <summary>
        /// Adds an entry at (0,0) with flags 1|2|4|0x40|0x8 = 0x4F, but only when the list has
        /// entries and the last entry's flags pass DriveResolver.IsVertex.
        /// </summary>
        internal void ClosePolygon()
        {
            if (vertices.Count > 0 && DriveResolver.IsVertex(GetFlags(vertices.Count - 1)))
                AddVertex(0, 0, (1 | 2 | 4 | 0x40 | 0x8));
        }


        /// <summary>
        /// Walks the linked path items, transforms each point with lastColor and adds the result;
        /// when filterSet is true ClosePolygon runs once more after the loop.
        /// </summary>
        internal void AddPath(GraphicPathItem captionHandle, PdfMatrix lastColor, bool filterSet)
        {
            // x and y keep the last transformed end point, used as the start of the next curve, so
            // they must be updated after every segment that moves the pen.
            double x = 0;
            double y = 0;

            for (; captionHandle != null; captionHandle = captionHandle.Next)
            {
                double v1x = 0;
                double v1y = 0;
                double v2x = 0;
                double v2y = 0;
                double v3x = 0;
                double v3y = 0;

                GroupFactory vertexRenderer;

                switch (captionHandle.ItemCommand)
                {
                    case SVGFilter.BackupColor:

                        x = (double)captionHandle.Points[0];
                        y = (double)captionHandle.Points[1];

                        lastColor.TransformPoint(ref x, ref y);

                        MoveTo(x, y);

                        break;
                    case SVGFilter.RendererCore:

                        x = (double)captionHandle.Points[0];
                        y = (double)captionHandle.Points[1];

                        lastColor.TransformPoint(ref x, ref y);

                        LineTo(x, y);

                        break;

                    case SVGFilter.CoreProcessor:

                        v1x = (double)captionHandle.Points[0];
                        v1y = (double)captionHandle.Points[1];
                        v2x = (double)captionHandle.Points[2];
                        v2y = (double)captionHandle.Points[3];
                        v3x = (double)captionHandle.Points[4];
                        v3y = (double)captionHandle.Points[5];

                        lastColor.TransformPoint(ref v1x, ref v1y);
                        lastColor.TransformPoint(ref v2x, ref v2y);
                        lastColor.TransformPoint(ref v3x, ref v3y);

                        vertexRenderer = new GroupFactory(x, y, v1x, v1y, v2x, v2y, v3x, v3y, curvePrecision);

                        AddCurve(vertexRenderer, 0, true);

                        x = v3x;
                        y = v3y;

                        break;
                    case SVGFilter.BackupProcessor:

                        v2x = (double)captionHandle.Points[0];
                        v2y = (double)captionHandle.Points[1];
                        v3x = (double)captionHandle.Points[2];
                        v3y = (double)captionHandle.Points[3];

                        lastColor.TransformPoint(ref v2x, ref v2y);
                        lastColor.TransformPoint(ref v3x, ref v3y);

                        // The first control point equals the current point, so this curve is built
                        // from the current point plus two given points.
                        vertexRenderer = new GroupFactory(x, y, x, y, v2x, v2y, v3x, v3y, curvePrecision);

                        AddCurve(vertexRenderer, 0, true);

                        x = v3x;
                        y = v3y;

                        break;
                    case SVGFilter.SyncVertexRenderer:

                        v1x = (double)captionHandle.Points[0];
                        v1y = (double)captionHandle.Points[1];
                        v3x = (double)captionHandle.Points[2];
                        v3y = (double)captionHandle.Points[3];

                        lastColor.TransformPoint(ref v1x, ref v1y);
                        lastColor.TransformPoint(ref v3x, ref v3y);

                        // The second control point repeats the end point, so this curve is built
                        // from one given control point plus the end point.
                        vertexRenderer = new GroupFactory(x, y, v1x, v1y, v3x, v3y, v3x, v3y, curvePrecision);

                        AddCurve(vertexRenderer, 0, true);

                        x = v3x;
                        y = v3y;

                        break;

                    case SVGFilter.BackupCore:

                        ClosePolygon();

                        break;

                }
            }

            if (filterSet)
                ClosePolygon();
        }
    }
}
