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


        internal BuilderStream(double precision)
        {
            vertices = new List<EmulatorCollection>();
            curvePrecision = precision;
        }

        /// <summary>
        /// Copies the x and y of entry index into the refs and returns its flags; the index
        /// is not range checked here.
        /// </summary>
        private int GetVertex(int index, ref double x, ref double y)
        {
            x = vertices[index].x;
            y = vertices[index].y;
            return vertices[index].flags;
        }

        private int GetFlags(int index)
        {
            return vertices[index].flags;
        }

        private int AttachXmlFile(int index)
        {
            // Returns only bit 0x80 of the flags, so the result is either 0 or 0x80.
            return vertices[index].flags & 0x80;
        }

        /// <summary>
        /// Returns 0 once the cursor passes the last entry, so callers stop on 0; each successful
        /// call moves the cursor one entry forward.
        /// </summary>
        internal override int Vertex(ref double x, ref double y)
        {
            return ((cursor < vertices.Count) ? GetVertex(cursor++, ref x, ref y) : 0);
        }

        /// <summary>
        /// Reads the entry before the last one; with fewer than two entries returns 0 and leaves
        /// the refs untouched.
        /// </summary>
        internal int GetSecondToLastVertex(ref double x, ref double y)
        {
            return ((vertices.Count > 1) ? GetVertex(vertices.Count - 2, ref x, ref y) : 0);
        }

        internal int GetLastVertex(ref double x, ref double y)
        {
            // Reads the last entry; an empty list returns 0 and leaves the refs untouched.
            return (vertices.Count > 0) ? GetVertex(vertices.Count - 1, ref x, ref y) : 0;
        }

        internal void AddVertex(double x, double y, int flags)
        {
            vertices.Add(new EmulatorCollection(x, y, flags));
        }

        /// <summary>
        /// Adds a point flagged 1.
        /// </summary>
        internal void MoveTo(double x, double y)
        {
            AddVertex(x, y, 1);
        }

        /// <summary>
        /// Adds a point flagged 2.
        /// </summary>
        internal void LineTo(double x, double y)
        {
            AddVertex(x, y, 2);
        }

        internal override void Rewind(int pathId)
        {
            cursor = pathId;
        }

        /// <summary>
        /// Copies the pieces produced by the curve splitter into the list, adding fill_mode to
        /// every flag; pathId is not read.
        /// </summary>
        private void AddCurve(GroupFactory curve, int pathId = 0, bool solidPath = true)
        {
            double outPtX = 0;
            double outPtY = 0;

            int segmentType;
            int fill_mode = 0;

            curve.Rewind();

            while (!DriveResolver.IsStop((segmentType = curve.Vertex(ref outPtX, ref outPtY, ref fill_mode))))
            {
                // When solidPath is on and points already exist, a segment that IsMoveTo
                // reports on is stored as flag 2, so a curve continues the current path instead of
                // adding another flag-1 entry.
                if (DriveResolver.IsMoveTo(segmentType) & solidPath && vertices.Count > 0)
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
        /// Walks the linked path items, transforms each point with matrix and adds the result;
        /// when closePolygon is true ClosePolygon runs once more after the loop.
        /// </summary>
        internal void AddPath(GraphicPathItem pathItem, PdfMatrix matrix, bool closePolygon)
        {
            // x and y keep the last transformed end point, used as the start of the next curve, so
            // they must be updated after every segment that moves the pen.
            double x = 0;
            double y = 0;

            for (; pathItem != null; pathItem = pathItem.Next)
            {
                double v1x = 0;
                double v1y = 0;
                double v2x = 0;
                double v2y = 0;
                double v3x = 0;
                double v3y = 0;

                GroupFactory vertexRenderer;

                switch (pathItem.ItemCommand)
                {
                    case SVGFilter.BackupColor:

                        x = (double)pathItem.Points[0];
                        y = (double)pathItem.Points[1];

                        matrix.TransformPoint(ref x, ref y);

                        MoveTo(x, y);

                        break;
                    case SVGFilter.RendererCore:

                        x = (double)pathItem.Points[0];
                        y = (double)pathItem.Points[1];

                        matrix.TransformPoint(ref x, ref y);

                        LineTo(x, y);

                        break;

                    case SVGFilter.CoreProcessor:

                        v1x = (double)pathItem.Points[0];
                        v1y = (double)pathItem.Points[1];
                        v2x = (double)pathItem.Points[2];
                        v2y = (double)pathItem.Points[3];
                        v3x = (double)pathItem.Points[4];
                        v3y = (double)pathItem.Points[5];

                        matrix.TransformPoint(ref v1x, ref v1y);
                        matrix.TransformPoint(ref v2x, ref v2y);
                        matrix.TransformPoint(ref v3x, ref v3y);

                        vertexRenderer = new GroupFactory(x, y, v1x, v1y, v2x, v2y, v3x, v3y, curvePrecision);

                        AddCurve(vertexRenderer, 0, true);

                        x = v3x;
                        y = v3y;

                        break;
                    case SVGFilter.BackupProcessor:

                        v2x = (double)pathItem.Points[0];
                        v2y = (double)pathItem.Points[1];
                        v3x = (double)pathItem.Points[2];
                        v3y = (double)pathItem.Points[3];

                        matrix.TransformPoint(ref v2x, ref v2y);
                        matrix.TransformPoint(ref v3x, ref v3y);

                        // The first control point equals the current point, so this curve is built
                        // from the current point plus two given points.
                        vertexRenderer = new GroupFactory(x, y, x, y, v2x, v2y, v3x, v3y, curvePrecision);

                        AddCurve(vertexRenderer, 0, true);

                        x = v3x;
                        y = v3y;

                        break;
                    case SVGFilter.SyncVertexRenderer:

                        v1x = (double)pathItem.Points[0];
                        v1y = (double)pathItem.Points[1];
                        v3x = (double)pathItem.Points[2];
                        v3y = (double)pathItem.Points[3];

                        matrix.TransformPoint(ref v1x, ref v1y);
                        matrix.TransformPoint(ref v3x, ref v3y);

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

            if (closePolygon)
                ClosePolygon();
        }
    }
}
