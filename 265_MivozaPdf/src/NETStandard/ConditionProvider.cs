/*
 * Writes PDF content-stream operators to a Stream and computes the geometry some of them need. The
 * shape builders (Rectangle, Ellipse, Arc and the two rounded-rectangle methods) work out their
 * points in an unrotated frame starting at the shape's (x, y) origin. They pass those points
 * through RotatePoint about that origin and only then emit them through MoveTo, LineTo, CurveTo or
 * CurveToY, which hand the numbers and operator text to FunctionScope. ClipPolygon chains four
 * one-edge passes, each feeding its point list to the next. The class keeps no fields, so operator
 * order within the stream is entirely the caller's job, for example BT before Tf and TJ, and q
 * matched by Q.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core.Cos;

using Mivoza.Pdf.NETStandard;
namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Every member is static and there are no fields, so each call depends only on its arguments
    /// and on the stream it writes to.
    /// </summary>
    internal class ConditionProvider
    {
        /// <summary>
        /// Rotates the point (filterSet, userDataCollection) about the centre (captionHandle,
        /// lastColor) by `line` degrees and returns the result through the two out parameters.
        /// Because y is measured downward in the atan2 call and subtracted again at the end, a
        /// positive angle turns the point counter-clockwise as seen on a y-down page. The shape
        /// builders all depend on this direction.
        /// </summary>
        internal static void RotatePoint(double captionHandle, 
            double lastColor, 
            double filterSet, 
            double userDataCollection, 
            double line, 
            out double childWindow, 
            out double lineDisposed)
        {
            childWindow = filterSet;
            lineDisposed = userDataCollection;

            // The distance from the centre stays unchanged. Only the angle is modified, so the
            // point keeps its distance to the centre after rotation.
            var radius = Math.Sqrt((filterSet - captionHandle) * (filterSet - captionHandle) +
                                      (userDataCollection - lastColor) * (userDataCollection - lastColor));

            // The y difference is taken as centre minus point, which flips the y axis, so the
            // angle is measured as if y pointed up.
            var angle = Math.Atan2(lastColor - userDataCollection, filterSet - captionHandle) * 180 / Math.PI;

            angle = angle + line;

            // Example: centre (0,0), point (1,0), angle 90. The radius is 1 and the start angle is
            // 0, which becomes 90, so the result is about (0, -1): one unit up on a y-down page.
            childWindow = captionHandle + radius * Math.Cos(angle * Math.PI / 180f);
            lineDisposed = lastColor - radius * Math.Sin(angle * Math.PI / 180f);
        }


        /// <summary>
        /// Wraps the six numbers in a PdfMatrix and returns the single value that its
        /// CloneAssistant produces from them.
        /// </summary>
        internal static double BuildDrive(double[] captionHandle)
        {
            var matrix = new PdfMatrix(captionHandle);

            return matrix.CloneAssistant();
        }

        /// <summary>
        /// Builds a six-number a b c d e f matrix for a page rotation of 0, 90, 180 or 270 degrees.
        /// The box array is read at indices 0 to 3. The translation parts move the box so that its
        /// rotated corner lands on the origin.
        /// </summary>
        internal static double[] GetPageRotationMatrix(double[] captionHandle,
            int lastColor)
        {
            // Any rotation other than the four listed values leaves this null, so callers get null
            // back and must handle it.
            double[] matrix = null;

            switch (lastColor)
            {
                case 0:
                    matrix = new[] { 1, 0, 0, 1, -captionHandle[0], -captionHandle[1] };
                    break;
                case 90:
                    // For 90 the mapping is x' = box[3] - y and y' = x - box[0]. With box 0 0 612
                    // 792, the point (0,792) goes to (0,0) and (612,0) goes to (792,612), so the
                    // width and height swap.
                    matrix = new[] { 0, 1, -1, 0, captionHandle[3], -captionHandle[0] };
                    break;
                case 180:
                    matrix = new[] { -1, 0, 0, -1, captionHandle[2], captionHandle[3] };
                    break;
                case 270:
                    matrix = new[] { 0, -1, 1, 0, -captionHandle[1], captionHandle[2] };
                    break;
            }

            return matrix;
        }

        /// <summary>
        /// Returns true only if every point lies inside the rectangle according to
        /// IsPointInRectangle. An empty array returns true.
        /// </summary>
        internal static bool ContainsAllPoints(PdfStandardRectangle captionHandle, 
            PdfPoint[] lastColor)
        {
            var isVisible = true;

            for (var i = 0; i < lastColor.Length; i++)
            {
                // The && short-circuits, so once one point fails, IsPointInRectangle is no longer
                // called for the remaining points, although the loop still runs to the end.
                isVisible = isVisible && captionHandle.IsPointInRectangle(lastColor[i]);
            }
       
            return isVisible;
        }

        /// <summary>
        /// Returns true when the rectangle's own QuoteVector yields at least one point for the
        /// given polygon.
        /// </summary>
        internal static bool QuoteVector(PdfStandardRectangle captionHandle, 
            PdfPoint[] lastColor)
        {
            var clippedPoints = captionHandle.QuoteVector(lastColor);

            return clippedPoints.Length != 0;
        }

        /// <summary>
        /// Clips a closed polygon to an axis-aligned rectangle, one edge at a time, in the
        /// Sutherland–Hodgman style. Index 0 of the first array supplies the minimum x and y
        /// limits, and index 1 supplies the maximum limits. An empty polygon passes through all
        /// four passes and comes back as an empty array.
        /// </summary>
        internal static PdfPoint[] ClipPolygon(PdfPoint[] captionHandle, 
            PdfPoint[] lastColor)
        {
            // Each pass consumes the list produced by the previous one. The output is the same
            // polygon whatever order the four edges are clipped in, but every pass needs the full
            // closed ring that the previous pass produced.
            var clippedPoints = ClipToMaxY(captionHandle[1].Y, new List<PdfPoint>(lastColor));
            clippedPoints = ClipToMaxX(captionHandle[1].X, clippedPoints);
            clippedPoints = ClipToMinY(captionHandle[0].Y, clippedPoints);
            clippedPoints = ClipToMinX(captionHandle[0].X, clippedPoints);

            return clippedPoints.ToArray();
        }

        /// <summary>
        /// Keeps the part of the polygon with y at or below the limit. It walks each edge from a
        /// point to its successor and emits the kept point plus any crossing point, in order.
        /// </summary>
        private static List<PdfPoint> ClipToMaxY(double captionHandle,
            List<PdfPoint> lastColor)
        {
            var clippedPoints = new List<PdfPoint>();

            for (var i = 0; i < lastColor.Count; i++)
            {
                var point = lastColor[i];
                // The last point pairs with the first, so the closing edge of the ring is also
                // tested.
                var nextPoint = i == lastColor.Count - 1 ? lastColor[0] : lastColor[i + 1];

                // Points exactly on the limit are kept here. Example: clipping the square (0,0)
                // (4,0) (4,4) (0,4) at y = 2 keeps (0,0) and (4,0), adds (4,2) and (0,2) from the
                // two crossing edges, and drops the top two points.
                if (point.Y <= captionHandle)
                {
                    clippedPoints.Add(point);
                }

                // Both comparisons are strict, so an edge that only touches the limit adds no
                // crossing point. A point lying on the limit is therefore emitted once, not twice.
                if ((point.Y < captionHandle && nextPoint.Y > captionHandle) ||
                    (point.Y > captionHandle && nextPoint.Y < captionHandle))
                {
                    // A vertical edge has no finite slope, so GetLineEquation would divide by
                    // zero. Its crossing x is simply the edge's own x.
                    if (point.X == nextPoint.X)
                    {
                        clippedPoints.Add(new PdfPoint(point.X, captionHandle));
                    }
                    else
                    {
                        PdfPoint intersection = IntersectAtY(captionHandle, point, nextPoint);
                        clippedPoints.Add(intersection);
                    }
                }
            }

            return clippedPoints;
        }

        /// <summary>
        /// Keeps the side with x at or below the limit, using the same walk as ClipToMaxY with the
        /// roles of x and y swapped.
        /// </summary>
        private static List<PdfPoint> ClipToMaxX(double captionHandle,
            List<PdfPoint> lastColor)
        {
            var clippedPoints = new List<PdfPoint>();

            for (var i = 0; i < lastColor.Count; i++)
            {
                var point = lastColor[i];
                var nextPoint = i == lastColor.Count - 1 ? lastColor[0] : lastColor[i + 1];

                // As in the y passes, a point sitting exactly on the limit counts as inside.
                if (point.X <= captionHandle)
                {
                    clippedPoints.Add(point);
                }

                if ((point.X < captionHandle && nextPoint.X > captionHandle) ||
                    (point.X > captionHandle && nextPoint.X < captionHandle))
                {
                    // A horizontal edge has a slope of 0, so IntersectAtY would divide by zero.
                    // Here the crossing y is just the edge's own y.
                    if (point.Y == nextPoint.Y)
                    {
                        clippedPoints.Add(new PdfPoint(captionHandle, point.Y));
                    }
                    else
                    {
                        PdfPoint intersection = IntersectAtX(captionHandle, point, nextPoint);
                        clippedPoints.Add(intersection);
                    }
                }
            }

            return clippedPoints;
        }

        /// <summary>
        /// This pass mirrors ClipToMaxY but keeps the side y &gt;= limit.
        /// </summary>
        private static List<PdfPoint> ClipToMinY(double captionHandle,
            List<PdfPoint> lastColor)
        {
            // The output list is built fresh, so the list handed in by the previous pass is read
            // but never modified.
            var clippedPoints = new List<PdfPoint>();

            for (var i = 0; i < lastColor.Count; i++)
            {
                var point = lastColor[i];
                var nextPoint = i == lastColor.Count - 1 ? lastColor[0] : lastColor[i + 1];

                if (point.Y >= captionHandle)
                {
                    clippedPoints.Add(point);
                }

                if ((point.Y > captionHandle && nextPoint.Y < captionHandle) ||
                    (point.Y < captionHandle && nextPoint.Y > captionHandle))
                {
                    // A vertical edge that crosses a horizontal limit is resolved without the line
                    // equation, for the same reason as in ClipToMaxY.
                    if (point.X == nextPoint.X)
                    {
                        clippedPoints.Add(new PdfPoint(point.X, captionHandle));
                    }
                    else
                    {
                        PdfPoint intersection = IntersectAtY(captionHandle, point, nextPoint);
                        clippedPoints.Add(intersection);
                    }
                }
            }

            return clippedPoints;
        }

        /// <summary>
        /// This pass keeps the side x &gt;= limit. The vertical-edge case can never reach
        /// IntersectAtX, because a crossing in x implies that point.X and nextPoint.X differ.
        /// </summary>
        private static List<PdfPoint> ClipToMinX(double captionHandle,
            List<PdfPoint> lastColor)
        {
            // This is the last pass ClipPolygon runs, so its list is the one turned into the
            // returned array.
            var clippedPoints = new List<PdfPoint>();

            for (var i = 0; i < lastColor.Count; i++)
            {
                var point = lastColor[i];
                var nextPoint = i == lastColor.Count - 1 ? lastColor[0] : lastColor[i + 1];

                // Points with x equal to the limit are kept, matching the inclusive tests in the
                // other three passes.
                if (point.X >= captionHandle)
                {
                    clippedPoints.Add(point);
                }

                if ((point.X < captionHandle && nextPoint.X > captionHandle) ||
                    (point.X > captionHandle && nextPoint.X < captionHandle))
                {
                    if (point.Y == nextPoint.Y)
                    {
                        clippedPoints.Add(new PdfPoint(captionHandle, point.Y));
                    }
                    else
                    {
                        PdfPoint intersection = IntersectAtX(captionHandle, point, nextPoint);
                        clippedPoints.Add(intersection);
                    }
                }
            }

            return clippedPoints;
        }

        /// <summary>
        /// Finds where the line through the two points meets the vertical line x = captionHandle,
        /// using y = m·x + b. Callers only reach it when the two x values differ, so the slope is
        /// finite.
        /// </summary>
        private static PdfPoint IntersectAtX(double captionHandle, 
            PdfPoint lastColor,
            PdfPoint filterSet)
        {
            double lineSlope;
            double yIntercept;
            GetLineEquation(lastColor, filterSet, out lineSlope, out yIntercept);

            return new PdfPoint { X = captionHandle, Y = lineSlope * captionHandle + yIntercept };
        }

        /// <summary>
        /// Finds where the line through the two points meets y = captionHandle by solving x = (y -
        /// b) / m. A crossing in y means the two y values differ, and callers catch equal x values
        /// first, so m is neither zero nor infinite here.
        /// </summary>
        private static PdfPoint IntersectAtY(double captionHandle, 
            PdfPoint lastColor, 
            PdfPoint filterSet)
        {
            double lineSlope;
            double yIntercept;
            GetLineEquation(lastColor, filterSet, out lineSlope, out yIntercept);

            return new PdfPoint { X = (captionHandle - yIntercept) / lineSlope, Y = captionHandle };
        }

        /// <summary>
        /// Returns the slope and y-intercept of the line through two points. Example: (0,1) and
        /// (2,5) give slope (5-1)/(2-0) = 2 and intercept (1·2 - 5·0)/2 = 1, so y = 2x + 1.
        /// </summary>
        private static void GetLineEquation(PdfPoint captionHandle, 
            PdfPoint lastColor,
            out double filterSet,
            out double userDataCollection)
        {
            filterSet = (lastColor.Y - captionHandle.Y) / (lastColor.X - captionHandle.X);
            userDataCollection = (captionHandle.Y * lastColor.X - lastColor.Y * captionHandle.X) / (lastColor.X - captionHandle.X);
        }

        /// <summary>
        /// Computes cubic Bézier points for an elliptical arc in the box (captionHandle, lastColor,
        /// filterSet, userDataCollection), starting at `line` degrees and sweeping `childWindow`
        /// degrees. Angles grow counter-clockwise as seen on a y-down page, and nothing is rotated
        /// or written.
        /// </summary>
        internal static double[] SplitArc(double captionHandle, 
            double lastColor, 
            double filterSet, 
            double userDataCollection, 
            double line, 
            double childWindow)
        {
            double extent;
            int segments;

            // This is the same segment split as in Arc: at most 90 degrees per cubic. The
            // result holds 8 numbers per segment: start, control 1, control 2, end. Unlike
            // Arc, start points are kept for every segment.
            if (Math.Abs(childWindow) <= 90d)
            {
                extent = (childWindow);
                segments = (1);
            }
            else
            {
                // Example: a sweep of 200 gives Ceiling(200/90) = 3 segments of about 66.67
                // degrees. A sweep of -200 also gives 3 segments, each of about -66.67 degrees.
                segments = (int)Math.Ceiling((Math.Abs(childWindow)) / 90);
                extent = childWindow / segments;
            }

            var result = new double[segments * 8];
            // The box width and height are diameters, so halving them gives the two radii. The
            // centre used below is the box origin plus these radii.
            var rx = filterSet / 2;
            var ry = userDataCollection / 2;
            // deltaT is half the segment sweep in radians, because the divisor is 360 rather than
            // 180.
            var deltaT = (double)(extent * Math.PI / 360);
            // k scales the control handles: (4/3)·(1 - cos θ)/sin θ with θ = deltaT. For a 90
            // degree segment, θ = π/4 and k ≈ 0.5523, the usual quarter-circle handle length. Abs
            // keeps k positive for negative sweeps.
            var k = (double)Math.Abs(((4.0 / 3) * (1 - Math.Cos(deltaT))) / Math.Sin(deltaT));

            for (int segment = 0; segment < segments; segment++)
            {
                var cx = captionHandle + filterSet / 2;
                var cy = lastColor + userDataCollection / 2;
                // t1 and t2 are the start and end angles of this segment in radians, and
                // consecutive segments share an endpoint.
                var t1 = (double)((line + segment * extent) * Math.PI / 180);
                var t2 = (double)((line + (segment + 1) * extent) * Math.PI / 180);

                var cost1 = (double)Math.Cos(t1);
                var cost2 = (double)Math.Cos(t2);
                var sint1 = (double)Math.Sin(t1);
                var sint2 = (double)Math.Sin(t2);

                // Since k is always positive, the handle direction must follow the sweep
                // direction. For a positive sweep, the first handle runs along the tangent (-sin,
                // cos) and the second runs back from the end, and the else branch flips both
                // signs.
                if (extent > 0)
                {
                    result[8 * segment + 0] = (double)(cx + rx * cost1);
                    // y subtracts the sine term, which turns the usual y-up circle into a y-down
                    // one.
                    result[8 * segment + 1] = (double)(cy - ry * sint1);

                    result[8 * segment + 2] = (double)(cx + rx * (cost1 - k * sint1));
                    result[8 * segment + 3] = (double)(cy - ry * (sint1 + k * cost1));

                    result[8 * segment + 4] = (double)(cx + rx * (cost2 + k * sint2));
                    result[8 * segment + 5] = (double)(cy - ry * (sint2 - k * cost2));

                    result[8 * segment + 6] = (double)(cx + rx * cost2);
                    result[8 * segment + 7] = (double)(cy - ry * sint2);
                }
                else
                {
                    result[8 * segment + 0] = (double)(cx + rx * cost1);
                    result[8 * segment + 1] = (double)(cy - ry * sint1);

                    result[8 * segment + 2] = (double)(cx + rx * (cost1 + k * sint1));
                    result[8 * segment + 3] = (double)(cy - ry * (sint1 - k * cost1));

                    result[8 * segment + 4] = (double)(cx + rx * (cost2 - k * sint2));
                    result[8 * segment + 5] = (double)(cy - ry * (sint2 + k * cost2));

                    result[8 * segment + 6] = (double)(cx + rx * cost2);
                    result[8 * segment + 7] = (double)(cy - ry * sint2);
                }

            }

            return result;
        }

        /// <summary>
        /// Writes cm operators that translate to a corner of the page box and flip the y axis, for
        /// the page rotation in childWindow. The values 0, 90, 180, 270 and -90 are handled, and
        /// any other value writes nothing. Each case picks a different pair of the four numbers as
        /// its translation.
        /// </summary>
        internal static void SetYDownCoordinateSystem(Stream captionHandle, 
            double lastColor, 
            double filterSet, 
            double userDataCollection, 
            double line, 
            int childWindow)
        {
            // Each cm premultiplies the current matrix, so the matrix written last acts first on a
            // drawn point: the point is flipped in y, then rotated, then translated.
            if (childWindow == 0)
            {
                FunctionScope.WriteText(captionHandle, "1 0 0 1 ");
                FunctionScope.WriteNumbers(captionHandle, new[] { lastColor, line });
                FunctionScope.WriteText(captionHandle, "cm\n");
                FunctionScope.WriteText(captionHandle, "1 0 0 -1 0 0 cm\n");
            }

            if (childWindow == 90)
            {
                FunctionScope.WriteText(captionHandle, "1 0 0 1 ");
                FunctionScope.WriteNumbers(captionHandle, new[] { lastColor, filterSet });
                FunctionScope.WriteText(captionHandle, "cm\n");
                FunctionScope.WriteText(captionHandle, "0 1 -1 0 0 0 cm\n");
                FunctionScope.WriteText(captionHandle, "1 0 0 -1 0 0 cm\n");
            }

            // A half turn (-1 0 0 -1) combined with the y flip (1 0 0 -1) gives -1 0 0 1, so this
            // case writes one mirror in x instead of two matrices.
            if (childWindow == 180)
            {
                FunctionScope.WriteText(captionHandle, "1 0 0 1 ");
                FunctionScope.WriteNumbers(captionHandle, new[] { userDataCollection, filterSet });
                FunctionScope.WriteText(captionHandle, "cm\n");
                FunctionScope.WriteText(captionHandle, "-1 0 0 1 0 0 cm\n");
            }

            // -90 is treated the same as 270.
            if (childWindow == 270 || childWindow == -90)
            {
                FunctionScope.WriteText(captionHandle, "1 0 0 1 ");
                FunctionScope.WriteNumbers(captionHandle, new[] { userDataCollection, line });
                FunctionScope.WriteText(captionHandle, "cm\n");
                FunctionScope.WriteText(captionHandle, "0 -1 1 0 0 0 cm\n");
                FunctionScope.WriteText(captionHandle, "1 0 0 -1 0 0 cm\n");
            }
        }

        /// <summary>
        /// Sets the stroke width with the w operator. The value is written as given, with no range
        /// check.
        /// </summary>
        internal static void SetLineWidth(Stream captionHandle, 
            double lastColor)
        {
            FunctionScope.WriteNumbers(captionHandle, new[] { lastColor });
            FunctionScope.WriteText(captionHandle, "w\n");
        }

        /// <summary>
        /// Sets the miter limit with the M operator.
        /// </summary>
        internal static void SetMiterLimit(Stream captionHandle, 
            double lastColor)
        {
            FunctionScope.WriteNumbers(captionHandle, new[] { lastColor });
            FunctionScope.WriteText(captionHandle, "M\n");
        }

        /// <summary>
        /// The integer cap style is written through the double overload of WriteNumbers, so it goes
        /// out in the same number format as the other operands.
        /// </summary>
        internal static void SetLineCap(Stream captionHandle, 
            int lastColor)
        {
            FunctionScope.WriteNumbers(captionHandle, new double[] { lastColor });
            FunctionScope.WriteText(captionHandle, "J\n");
        }

        /// <summary>
        /// Sets the line join style with the j operator, using the same int-to-double route as
        /// SetLineCap.
        /// </summary>
        internal static void SetLineJoin(Stream captionHandle, 
            int lastColor)
        {
            FunctionScope.WriteNumbers(captionHandle, new double[] { lastColor });
            FunctionScope.WriteText(captionHandle, "j\n");
        }

        /// <summary>
        /// Writes a d operator with the dash lengths in lastColor and the phase in filterSet.
        /// </summary>
        internal static void SetDashPattern(Stream captionHandle, 
            double[] lastColor, 
            double filterSet)
        {
            // A null array means a solid line, written as an empty dash array with phase 0, and
            // the phase argument is ignored.
            if (lastColor == null)
            {
                FunctionScope.WriteText(captionHandle, "[] 0 d\n");
            }
            else
            { 
                FunctionScope.WriteText(captionHandle, "[");
                FunctionScope.WriteNumbers(captionHandle, lastColor);
                FunctionScope.WriteText(captionHandle, "] ");
                FunctionScope.WriteNumbers(captionHandle, new[] { filterSet });
                FunctionScope.WriteText(captionHandle, "d\n");
            }
        }

        /// <summary>
        /// Concatenates the matrix a b c d e f onto the current transformation with cm. The new
        /// matrix is applied before the existing one, so later calls act on coordinates first.
        /// </summary>
        internal static void ConcatMatrix(Stream captionHandle, 
            double lastColor, 
            double filterSet, 
            double userDataCollection, 
            double line, 
            double childWindow, 
            double lineDisposed)
        {
            FunctionScope.WriteNumbers(captionHandle, new[] { lastColor, filterSet, userDataCollection, line, childWindow, lineDisposed });
            FunctionScope.WriteText(captionHandle, "cm\n");
        }

        /// <summary>
        /// The graphics-state name is written verbatim, so the caller must pass it in its
        /// content-stream form, such as a slash-prefixed resource name.
        /// </summary>
        internal static void SetExtGState(Stream captionHandle,
            string lastColor)
        {        
            FunctionScope.WriteText(captionHandle, lastColor);
            FunctionScope.WriteText(captionHandle, " gs\n");
        }
        
        /// <summary>
        /// Pushes the graphics state. Every q must be matched by a RestoreGraphicsState in the same
        /// stream.
        /// </summary>
        internal static void SaveGraphicsState(Stream captionHandle)
        {
            FunctionScope.WriteText(captionHandle, "q\n");
        }
        
        /// <summary>
        /// Pops the state pushed by the latest q, undoing matrix, colour and clip changes made
        /// since that q.
        /// </summary>
        internal static void RestoreGraphicsState(Stream captionHandle)
        {
            FunctionScope.WriteText(captionHandle, "Q\n");
        }
        
        /// <summary>
        /// W marks the current path as the clip using the non-zero rule, and n then ends the path
        /// without painting it, so the clip takes effect without drawing anything.
        /// </summary>
        internal static void ClipNonZero(Stream captionHandle)
        {
            FunctionScope.WriteText(captionHandle, "W\nn\n");
        }
        
        /// <summary>
        /// Same as ClipNonZero, but W* uses the even-odd rule, so overlapping subpaths can cut
        /// holes in the clip area.
        /// </summary>
        internal static void ClipEvenOdd(Stream captionHandle)
        {
            FunctionScope.WriteText(captionHandle, "W*\nn\n");
        }
        
        /// <summary>
        /// The colour-space name is written verbatim, as in the "/DeviceGray" call in
        /// GenerateToolbox.
        /// </summary>
        internal static void SetStrokeColorSpace(Stream captionHandle,
            string lastColor)
        {        
            FunctionScope.WriteText(captionHandle, lastColor);
            FunctionScope.WriteText(captionHandle, " CS\n");
        }
       
        internal static void SetFillColorSpace(Stream captionHandle,
            string lastColor)
        {        
            FunctionScope.WriteText(captionHandle, lastColor);
            FunctionScope.WriteText(captionHandle, " cs\n");
        }
       
        /// <summary>
        /// The two ints are passed to WriteNumbers together with the component array.
        /// GenerateToolbox passes 0 and 1 with a one-element array. The operator text comes from
        /// the colour space's ChangeBookmark property.
        /// </summary>
        internal static void SetStrokeColor(Stream captionHandle,
            PdfColorSpace lastColor,
            double[] filterSet,
            int userDataCollection,
            int line)
        {        
            FunctionScope.WriteNumbers(captionHandle, filterSet, userDataCollection, line);
            FunctionScope.WriteText(captionHandle, lastColor.ChangeBookmark + "\n");
        }

        /// <summary>
        /// Writes an SCN operator. Both the component array and the pattern name are optional, and
        /// whichever is non-null is written before SCN, components first.
        /// </summary>
        internal static void SetStrokeColorN(Stream captionHandle,
            PdfColorSpace lastColor,
            string filterSet,
            double[] userDataCollection,
            int line,
            int childWindow)
        {

            // When components are null, only the pattern name, if any, comes before SCN.
            if (userDataCollection != null)
            {
                FunctionScope.WriteNumbers(captionHandle, userDataCollection, line, childWindow);
            }

            if (filterSet != null)
            {
                FunctionScope.WriteText(captionHandle, filterSet + " ");
            }
            
            FunctionScope.WriteText(captionHandle, "SCN\n");
        }

        /// <summary>
        /// Fill counterpart of SetStrokeColor, taking its operator text from the colour space's
        /// ReduceEmulator property instead.
        /// </summary>
        internal static void SetFillColor(Stream captionHandle,
            PdfColorSpace lastColor,
            double[] filterSet,
            int userDataCollection,
            int line)
        {        
            FunctionScope.WriteNumbers(captionHandle, filterSet, userDataCollection, line);
            FunctionScope.WriteText(captionHandle, lastColor.ReduceEmulator + "\n");
        }

        /// <summary>
        /// Fill counterpart of SetStrokeColorN that ends with lower-case scn. It has the same null
        /// handling: each of the two parts is written only when present.
        /// </summary>
        internal static void SetFillColorN(Stream captionHandle, 
            PdfColorSpace lastColor, 
            string filterSet, 
            double[] userDataCollection, 
            int line, 
            int childWindow)
        {
            if (userDataCollection != null)
            {
                FunctionScope.WriteNumbers(captionHandle, userDataCollection, line, childWindow);
            }

            if (filterSet != null)
            {
                FunctionScope.WriteText(captionHandle, filterSet + " ");
            }
                                       
            FunctionScope.WriteText(captionHandle, "scn\n");
        }
        
        /// <summary>
        /// Strokes the current path and ends it.
        /// </summary>
        internal static void Stroke(Stream captionHandle)
        {
            FunctionScope.WriteText(captionHandle, "S\n");
        }
        
        /// <summary>
        /// Fills with the non-zero winding rule.
        /// </summary>
        internal static void FillNonZero(Stream captionHandle)
        {
            FunctionScope.WriteText(captionHandle, "f\n");
        }
        
        /// <summary>
        /// Fills with the even-odd rule, so nested subpaths such as those from Polygons can leave
        /// holes.
        /// </summary>
        internal static void FillEvenOdd(Stream captionHandle)
        {
            FunctionScope.WriteText(captionHandle, "f*\n");
        }
        
        /// <summary>
        /// B fills with the non-zero rule and then strokes the same path.
        /// </summary>
        internal static void FillStrokeNonZero(Stream captionHandle)
        {
            FunctionScope.WriteText(captionHandle, "B\n");
        }

        internal static void FillStrokeEvenOdd(Stream captionHandle)
        {
            FunctionScope.WriteText(captionHandle, "B*\n");
        }
        
        /// <summary>
        /// Ends the path without painting. ClipNonZero and ClipEvenOdd write the same n after W or
        /// W*.
        /// </summary>
        internal static void EndPath(Stream captionHandle)
        {
            FunctionScope.WriteText(captionHandle, "n\n");
        }
        
        /// <summary>
        /// Paints the named shading over the current clip area. The name is written verbatim.
        /// </summary>
        internal static void PaintShading(Stream captionHandle,
            string lastColor)
        {
            FunctionScope.WriteText(captionHandle, lastColor);
            FunctionScope.WriteText(captionHandle, " sh\n");
        }

        /// <summary>
        /// Closes the current subpath with a straight line back to its starting point.
        /// </summary>
        internal static void ClosePath(Stream captionHandle)
        {
            FunctionScope.WriteText(captionHandle, "h\n");
        }

        /// <summary>
        /// Starts a new subpath at (lastColor, filterSet).
        /// </summary>
        internal static void MoveTo(Stream captionHandle,
            double lastColor,
            double filterSet)
        {
            FunctionScope.WriteNumbers(captionHandle, new[] { lastColor, filterSet });
            FunctionScope.WriteText(captionHandle, "m\n");
        }

        internal static void LineTo(Stream captionHandle,
            double lastColor,
            double filterSet)
        {
            FunctionScope.WriteNumbers(captionHandle, new[] { lastColor, filterSet });
            FunctionScope.WriteText(captionHandle, "l\n");
        }

        /// <summary>
        /// Appends a cubic Bézier with control points (lastColor, filterSet) and
        /// (userDataCollection, line) ending at (childWindow, lineDisposed).
        /// </summary>
        internal static void CurveTo(Stream captionHandle,
            double lastColor,
            double filterSet,
            double userDataCollection,
            double line,
            double childWindow,
            double lineDisposed)
        {
            FunctionScope.WriteNumbers(captionHandle, new[] { lastColor, filterSet, userDataCollection, line, childWindow, lineDisposed });
            FunctionScope.WriteText(captionHandle, "c\n");
        }

        /// <summary>
        /// With v, the current point serves as the first control point, so only the second control
        /// point and the end are written.
        /// </summary>
        internal static void CurveToV(Stream stream,
            double x2,
            double y2,
            double x3,
            double y3)
        {
            FunctionScope.WriteNumbers(stream, new[] { x2, y2, x3, y3 });
            FunctionScope.WriteText(stream, "v\n");
        }
        
        /// <summary>
        /// With y, the end point also serves as the second control point. CopyDevice relies on this
        /// to round each corner with a single given control point.
        /// </summary>
        internal static void CurveToY(Stream stream,
            double x1,
            double y1,
            double x3,
            double y3)
        {
            FunctionScope.WriteNumbers(stream, new[] { x1, y1, x3, y3 });
            FunctionScope.WriteText(stream, "y\n");
        }

        /// <summary>
        /// Writes a standalone segment as its own subpath. It neither closes nor strokes the path.
        /// </summary>
        internal static void Line(Stream captionHandle,
            double lastColor,
            double filterSet,
            double userDataCollection,
            double line)
        {
            MoveTo(captionHandle, lastColor, filterSet);
            LineTo(captionHandle, userDataCollection, line);
        }

        /// <summary>
        /// Draws a rectangle of width userDataCollection and height line at (lastColor, filterSet),
        /// rotated by childWindow degrees about that corner. The corner itself is the rotation
        /// centre, so it is written unrotated.
        /// </summary>
        internal static void Rectangle(Stream captionHandle,
            double lastColor,
            double filterSet,
            double userDataCollection,
            double line,
            double childWindow)
        {
            double ellipseRightPointX;
            double ellipseRightPointY;
            // The three other corners are rotated one by one. The variable names do not match the
            // corners they hold: "Right" is (x + w, y), "Top" is (x + w, y + h) and "Left" is (x,
            // y + h).
            ConditionProvider.RotatePoint(lastColor, filterSet, lastColor + userDataCollection, filterSet, childWindow, out ellipseRightPointX, out ellipseRightPointY);

            double ellipseTopPointX;
            double ellipseTopPointY;
            ConditionProvider.RotatePoint(lastColor, filterSet, lastColor + userDataCollection, filterSet + line, childWindow, out ellipseTopPointX, out ellipseTopPointY);

            double ellipseLeftPointX;
            double ellipseLeftPointY;
            ConditionProvider.RotatePoint(lastColor, filterSet, lastColor, filterSet + line, childWindow, out ellipseLeftPointX, out ellipseLeftPointY);

            // The corners go in order around the box and ClosePath adds the fourth edge, so the
            // result is a closed subpath ready for fill or stroke.
            MoveTo(captionHandle, lastColor, filterSet);
            LineTo(captionHandle, ellipseRightPointX, ellipseRightPointY);
            LineTo(captionHandle, ellipseTopPointX, ellipseTopPointY);
            LineTo(captionHandle, ellipseLeftPointX, ellipseLeftPointY);
            ClosePath(captionHandle);
        }

        /// <summary>
        /// Draws a rectangle with rounded corners in the box (lastColor, filterSet,
        /// userDataCollection, line). The corner radii are half of childWindow horizontally and
        /// half of lineDisposed vertically, and the shape is rotated by syncObjectMap degrees about
        /// (lastColor, filterSet). Each corner is a y curve whose single control point is the box
        /// corner itself.
        /// </summary>
        internal static void CopyDevice(Stream captionHandle,
            double lastColor,
            double filterSet,
            double userDataCollection,
            double line,
            double childWindow,
            double lineDisposed,
            double syncObjectMap)
        {
            var ellipseLeftPointX = lastColor;
            var ellipseLeftPointY = filterSet;

            var ellipseTopPointX = lastColor + userDataCollection;
            var ellipseTopPointY = filterSet;

            var ellipseRightPointX = lastColor + userDataCollection;
            var ellipseRightPointY = filterSet + line;

            var ellipseBottomPointX = lastColor;
            var ellipseBottomPointY = filterSet + line;

            // The handler points are where the straight edges stop, one radius away from each
            // corner along the edge. Example: x = 0, w = 100 and childWindow = 20 put leftHandler
            // at x = 10 and preTopHandler at x = 90.
            var leftHandlerX = ellipseLeftPointX + childWindow / 2f;
            var leftHandlerY = ellipseLeftPointY;

            var preTopHandlerX = ellipseTopPointX - childWindow / 2f;
            var preTopHandlerY = ellipseTopPointY;

            var topHandlerX = ellipseTopPointX;
            var topHandlerY = ellipseTopPointY + lineDisposed / 2f;

            var preRightHandlerX = ellipseRightPointX;
            var preRightHandlerY = ellipseRightPointY - lineDisposed / 2f;

            var rightHandlerX = ellipseRightPointX - childWindow / 2f;
            var rightHandlerY = ellipseRightPointY;

            var preBottomHandlerX = ellipseBottomPointX + childWindow / 2f;
            var preBottomHandlerY = ellipseBottomPointY;

            var bottomHandlerX = ellipseBottomPointX;
            var bottomHandlerY = ellipseBottomPointY - lineDisposed / 2f;

            var postLeftHandlerX = ellipseLeftPointX;
            var postLeftHandlerY = ellipseLeftPointY + lineDisposed / 2f;


            // The ellipseLeftPoint values are never rotated because they equal the rotation
            // centre, so rotating them would return the same point.
            RotatePoint(lastColor, filterSet, ellipseTopPointX, ellipseTopPointY, syncObjectMap, out ellipseTopPointX, out ellipseTopPointY);
            RotatePoint(lastColor, filterSet, ellipseRightPointX, ellipseRightPointY, syncObjectMap, out ellipseRightPointX, out ellipseRightPointY);
            RotatePoint(lastColor, filterSet, ellipseBottomPointX, ellipseBottomPointY, syncObjectMap, out ellipseBottomPointX, out ellipseBottomPointY);

            RotatePoint(lastColor, filterSet, leftHandlerX, leftHandlerY, syncObjectMap, out leftHandlerX, out leftHandlerY);
            RotatePoint(lastColor, filterSet, preTopHandlerX, preTopHandlerY, syncObjectMap, out preTopHandlerX, out preTopHandlerY);

            RotatePoint(lastColor, filterSet, topHandlerX, topHandlerY, syncObjectMap, out topHandlerX, out topHandlerY);
            RotatePoint(lastColor, filterSet, preRightHandlerX, preRightHandlerY, syncObjectMap, out preRightHandlerX, out preRightHandlerY);

            RotatePoint(lastColor, filterSet, rightHandlerX, rightHandlerY, syncObjectMap, out rightHandlerX, out rightHandlerY);
            RotatePoint(lastColor, filterSet, preBottomHandlerX, preBottomHandlerY, syncObjectMap, out preBottomHandlerX, out preBottomHandlerY);

            RotatePoint(lastColor, filterSet, bottomHandlerX, bottomHandlerY, syncObjectMap, out bottomHandlerX, out bottomHandlerY);
            RotatePoint(lastColor, filterSet, postLeftHandlerX, postLeftHandlerY, syncObjectMap, out postLeftHandlerX, out postLeftHandlerY);

            // The path runs clockwise on a y-down page: top edge, top-right corner, right edge,
            // bottom-right, bottom edge, bottom-left, left edge, and finally the top-left corner.
            MoveTo(captionHandle, leftHandlerX, leftHandlerY);
            LineTo(captionHandle, preTopHandlerX, preTopHandlerY);
            CurveToY(captionHandle, ellipseTopPointX, ellipseTopPointY, topHandlerX, topHandlerY);

            LineTo(captionHandle, preRightHandlerX, preRightHandlerY);
            CurveToY(captionHandle, ellipseRightPointX, ellipseRightPointY, rightHandlerX, rightHandlerY);

            LineTo(captionHandle, preBottomHandlerX, preBottomHandlerY);
            CurveToY(captionHandle, ellipseBottomPointX, ellipseBottomPointY, bottomHandlerX, bottomHandlerY);

            LineTo(captionHandle, postLeftHandlerX, postLeftHandlerY);
            // The last curve ends on the rotated leftHandler, which is exactly where the path
            // began, so the outline closes without a ClosePath.
            CurveToY(captionHandle, ellipseLeftPointX, ellipseLeftPointY, leftHandlerX, leftHandlerY);
        }
        
        /// <summary>
        /// Draws another rounded rectangle with rotation, but uses full cubic curves. The corner
        /// radius is childWindow/2 horizontally and lineDisposed/2 vertically, and both control
        /// points sit 0.55 of a radius from the tangent points toward the corner. The rotation
        /// angle is syncObjectMap, about (lastColor, filterSet).
        /// </summary>
        internal static void SplitBitmap(Stream captionHandle,
            double lastColor,
            double filterSet,
            double userDataCollection,
            double line,
            double childWindow,
            double lineDisposed,
            double syncObjectMap)
        {
            // 0.55 is close to the 0.5523 that SplitArc derives for a quarter circle, so each
            // corner is very nearly a quarter of an ellipse.
            var ellipseGeometryMagicConst = 0.55;

            var hRadius = childWindow / 2f;
            var vRadius = lineDisposed / 2f;

            var ellipseRightPointX = lastColor + hRadius;
            var ellipseRightPointY = filterSet;

            var ellipseTopPointX = lastColor + userDataCollection - hRadius;
            var ellipseTopPointY = filterSet;

            // The names do not match the roles: ellipseLeftPoint here is the first control point
            // of the top-right corner curve, 0.55·hRadius beyond the tangent point
            // ellipseTopPoint. Example: hRadius 10 places it 5.5 units toward the corner.
            var ellipseLeftPointX = ellipseTopPointX + ellipseGeometryMagicConst * hRadius;
            var ellipseLeftPointY = filterSet;

            var ellipseTopRightCornerX = lastColor + userDataCollection;
            var ellipseTopRightCornerY = filterSet + vRadius - ellipseGeometryMagicConst * vRadius;

            var ellipseRightPointCornerX = lastColor + userDataCollection;
            var ellipseRightPointCornerY = filterSet + vRadius;

            var pathEllipseRightPointX = lastColor + userDataCollection;
            var pathEllipseRightPointY = filterSet + line - vRadius;

            var ellipseBottomRightCornerX = lastColor + userDataCollection;
            var ellipseBottomRightCornerY = pathEllipseRightPointY + ellipseGeometryMagicConst * vRadius;

            var ellipseBottomPointX = lastColor + userDataCollection - hRadius + ellipseGeometryMagicConst * hRadius;
            var ellipseBottomPointY = filterSet + line;

            var pathEllipseBottomPointX = lastColor + userDataCollection - hRadius;
            var pathEllipseBottomPointY = filterSet + line;

            var pathLeftHandlerX = lastColor + hRadius;
            var pathLeftHandlerY = filterSet + line;

            var ellipseLeftBottomCornerX = pathLeftHandlerX - ellipseGeometryMagicConst * hRadius;
            var ellipseLeftBottomCornerY = filterSet + line;

            var pathLeftHandleX = lastColor;
            var pathLeftHandleY = filterSet + line - vRadius + ellipseGeometryMagicConst * vRadius;

            var ellipseLeftHandlerX = lastColor;
            var ellipseLeftHandlerY = filterSet + line - vRadius;

            var pathFirstPointX = lastColor;
            var pathFirstPointY = filterSet + vRadius;

            var ellipseLeftTopCornerX = pathFirstPointX;
            var ellipseLeftTopCornerY = filterSet + vRadius - ellipseGeometryMagicConst * vRadius;

            var pathSecondPointX = lastColor + hRadius - ellipseGeometryMagicConst * hRadius;
            var pathSecondPointY = filterSet;

            // firstPoint copies the start point before the in-place rotation below. It is rotated
            // separately, so the last curve ends on the same rotated start point.
            var firstPointX = ellipseRightPointX;
            var firstPointY = ellipseRightPointY;


            RotatePoint(lastColor, filterSet, ellipseRightPointX, ellipseRightPointY, syncObjectMap, out ellipseRightPointX, out ellipseRightPointY);
            RotatePoint(lastColor, filterSet, ellipseTopPointX, ellipseTopPointY, syncObjectMap, out ellipseTopPointX, out ellipseTopPointY);
            RotatePoint(lastColor, filterSet, ellipseLeftPointX, ellipseLeftPointY, syncObjectMap, out ellipseLeftPointX, out ellipseLeftPointY);
            RotatePoint(lastColor, filterSet, ellipseTopRightCornerX, ellipseTopRightCornerY, syncObjectMap, out ellipseTopRightCornerX, out ellipseTopRightCornerY);
            RotatePoint(lastColor, filterSet, ellipseRightPointCornerX, ellipseRightPointCornerY, syncObjectMap, out ellipseRightPointCornerX, out ellipseRightPointCornerY);
            RotatePoint(lastColor, filterSet, pathEllipseRightPointX, pathEllipseRightPointY, syncObjectMap, out pathEllipseRightPointX, out pathEllipseRightPointY);
            RotatePoint(lastColor, filterSet, ellipseBottomRightCornerX, ellipseBottomRightCornerY, syncObjectMap, out ellipseBottomRightCornerX, out ellipseBottomRightCornerY);
            RotatePoint(lastColor, filterSet, ellipseBottomPointX, ellipseBottomPointY, syncObjectMap, out ellipseBottomPointX, out ellipseBottomPointY);
            RotatePoint(lastColor, filterSet, pathEllipseBottomPointX, pathEllipseBottomPointY, syncObjectMap, out pathEllipseBottomPointX, out pathEllipseBottomPointY);
            RotatePoint(lastColor, filterSet, pathLeftHandlerX, pathLeftHandlerY, syncObjectMap, out pathLeftHandlerX, out pathLeftHandlerY);
            RotatePoint(lastColor, filterSet, ellipseLeftBottomCornerX, ellipseLeftBottomCornerY, syncObjectMap, out ellipseLeftBottomCornerX, out ellipseLeftBottomCornerY);
            RotatePoint(lastColor, filterSet, pathLeftHandleX, pathLeftHandleY, syncObjectMap, out pathLeftHandleX, out pathLeftHandleY);
            RotatePoint(lastColor, filterSet, ellipseLeftHandlerX, ellipseLeftHandlerY, syncObjectMap, out ellipseLeftHandlerX, out ellipseLeftHandlerY);
            RotatePoint(lastColor, filterSet, pathFirstPointX, pathFirstPointY, syncObjectMap, out pathFirstPointX, out pathFirstPointY);
            RotatePoint(lastColor, filterSet, ellipseLeftTopCornerX, ellipseLeftTopCornerY, syncObjectMap, out ellipseLeftTopCornerX, out ellipseLeftTopCornerY);
            RotatePoint(lastColor, filterSet, pathSecondPointX, pathSecondPointY, syncObjectMap, out pathSecondPointX, out pathSecondPointY);
            RotatePoint(lastColor, filterSet, firstPointX, firstPointY, syncObjectMap, out firstPointX, out firstPointY);

            // Order: top edge, top-right corner, right edge, bottom-right corner, bottom edge,
            // bottom-left corner, left edge, top-left corner back to the start. The path is left
            // open for the caller to paint.
            MoveTo(captionHandle, ellipseRightPointX, ellipseRightPointY);
            LineTo(captionHandle, ellipseTopPointX, ellipseTopPointY);
            CurveTo(captionHandle, ellipseLeftPointX, ellipseLeftPointY, ellipseTopRightCornerX, ellipseTopRightCornerY, ellipseRightPointCornerX, ellipseRightPointCornerY);
            LineTo(captionHandle, pathEllipseRightPointX, pathEllipseRightPointY);
            CurveTo(captionHandle, ellipseBottomRightCornerX, ellipseBottomRightCornerY, ellipseBottomPointX, ellipseBottomPointY, pathEllipseBottomPointX, pathEllipseBottomPointY);
            LineTo(captionHandle, pathLeftHandlerX, pathLeftHandlerY);
            CurveTo(captionHandle, ellipseLeftBottomCornerX, ellipseLeftBottomCornerY, pathLeftHandleX, pathLeftHandleY, ellipseLeftHandlerX, ellipseLeftHandlerY);
            LineTo(captionHandle, pathFirstPointX, pathFirstPointY);
            CurveTo(captionHandle, ellipseLeftTopCornerX, ellipseLeftTopCornerY, pathSecondPointX, pathSecondPointY, firstPointX, firstPointY);
        }
       
        /// <summary>
        /// Writes a closed polygon from a flat x, y, x, y... array. It needs at least one pair and
        /// an even length, since each pass of the loop reads index i + 1.
        /// </summary>
        internal static void Polygon(Stream captionHandle,
            double[] lastColor)
        {
            MoveTo(captionHandle, lastColor[0], lastColor[1]);

            // Pairs after the first become LineTo calls, and ClosePath supplies the edge back to
            // the first point.
            for (var i = 2; i < lastColor.Length; i = i + 2)
            {
                LineTo(captionHandle, lastColor[i], lastColor[i + 1]);
            }
            ClosePath(captionHandle);
        }
        
        /// <summary>
        /// Writes every polygon as its own closed subpath within one path, so a later fill or clip
        /// treats them together and the fill rule decides whether nested polygons make holes.
        /// </summary>
        internal static void Polygons(Stream captionHandle,
            double[][] lastColor)
        {
            for (var i = 0; i < lastColor.Length; i++)
            {
                Polygon(captionHandle, lastColor[i]);
            }
        }

        /// <summary>
        /// Draws an ellipse inscribed in the box (lastColor, filterSet, userDataCollection, line)
        /// with four cubic curves, rotated by childWindow degrees about the box origin (lastColor,
        /// filterSet), not about its centre.
        /// </summary>
        internal static void Ellipse(Stream captionHandle,
            double lastColor,
            double filterSet,
            double userDataCollection,
            double line,
            double childWindow)
        {
            var ellipseGeometryMagicConst = 0.55;

            // Example: width 100 and height 50 give hRadius 50 and vRadius 25. The first control
            // point then lies 0.55·25 = 13.75 below the right-middle start point.
            var vRadius = line / 2f;
            var hRadius = userDataCollection / 2f;

            // ellipseTopPoint is the right-middle point (x + w, y + h/2), where the path begins
            // and ends.
            double ellipseTopPointX = lastColor + userDataCollection;
            double ellipseTopPointY = filterSet + vRadius;

            double ellipseBottomRightCornerX = lastColor + userDataCollection;
            double ellipseBottomRightCornerY = filterSet + vRadius + ellipseGeometryMagicConst * vRadius;
            double ellipseBottomRightPointX = lastColor + hRadius + ellipseGeometryMagicConst * hRadius;
            double ellipseBottomRightPointY = filterSet + line;

            double ellipseBottomPointX = lastColor + hRadius;
            double ellipseBottomPointY = filterSet + line;

            double ellipseBottomLeftPointX = lastColor + hRadius - ellipseGeometryMagicConst * hRadius;
            double ellipseBottomLeftPointY = filterSet + line;

           double preEllipseLeftPointX = lastColor;
           double preEllipseLeftPointY = filterSet + vRadius + ellipseGeometryMagicConst * vRadius;

           double ellipseLeftPointX = lastColor;
           double ellipseLeftPointY = filterSet + vRadius;

           double ellipseLeftTopCornerX = lastColor;
           double ellipseLeftTopCornerY = filterSet + vRadius - ellipseGeometryMagicConst * vRadius;
           double ellipseTopLeftPointX = lastColor + hRadius - ellipseGeometryMagicConst * hRadius;
           double ellipseTopLeftPointY = filterSet;

           double ellipseTopPoint2X = lastColor + hRadius;
           double ellipseTopPoint2Y = filterSet;

           double ellipseTopRightPointX = lastColor + hRadius + ellipseGeometryMagicConst * hRadius;
           double ellipseTopRightPointY = filterSet;

           double ellipseRightPointX = lastColor + userDataCollection;
           double ellipseRightPointY = filterSet + vRadius - ellipseGeometryMagicConst * vRadius;

           double ellipseRightBottomCornerX = lastColor + userDataCollection;
           double ellipseRightBottomCornerY = filterSet + vRadius;

            RotatePoint(lastColor, filterSet, ellipseTopPointX, ellipseTopPointY, childWindow, out ellipseTopPointX, out ellipseTopPointY);
            RotatePoint(lastColor, filterSet, ellipseBottomRightCornerX, ellipseBottomRightCornerY, childWindow, out ellipseBottomRightCornerX, out ellipseBottomRightCornerY);
            RotatePoint(lastColor, filterSet, ellipseBottomRightPointX, ellipseBottomRightPointY, childWindow, out ellipseBottomRightPointX, out ellipseBottomRightPointY);
            RotatePoint(lastColor, filterSet, ellipseBottomPointX, ellipseBottomPointY, childWindow, out ellipseBottomPointX, out ellipseBottomPointY);
            RotatePoint(lastColor, filterSet, ellipseBottomLeftPointX, ellipseBottomLeftPointY, childWindow, out ellipseBottomLeftPointX, out ellipseBottomLeftPointY);
            RotatePoint(lastColor, filterSet, preEllipseLeftPointX, preEllipseLeftPointY, childWindow, out preEllipseLeftPointX, out preEllipseLeftPointY);
            RotatePoint(lastColor, filterSet, ellipseLeftPointX, ellipseLeftPointY, childWindow, out ellipseLeftPointX, out ellipseLeftPointY);
            RotatePoint(lastColor, filterSet, ellipseLeftTopCornerX, ellipseLeftTopCornerY, childWindow, out ellipseLeftTopCornerX, out ellipseLeftTopCornerY);
            RotatePoint(lastColor, filterSet, ellipseTopLeftPointX, ellipseTopLeftPointY, childWindow, out ellipseTopLeftPointX, out ellipseTopLeftPointY);
            RotatePoint(lastColor, filterSet, ellipseTopPoint2X, ellipseTopPoint2Y, childWindow, out ellipseTopPoint2X, out ellipseTopPoint2Y);
            RotatePoint(lastColor, filterSet, ellipseTopRightPointX, ellipseTopRightPointY, childWindow, out ellipseTopRightPointX, out ellipseTopRightPointY);
            RotatePoint(lastColor, filterSet, ellipseRightPointX, ellipseRightPointY, childWindow, out ellipseRightPointX, out ellipseRightPointY);
            RotatePoint(lastColor, filterSet, ellipseRightBottomCornerX, ellipseRightBottomCornerY, childWindow, out ellipseRightBottomCornerX, out ellipseRightBottomCornerY);

            // The four curves go right-middle → bottom-middle → left-middle → top-middle →
            // right-middle, with y growing downward. The last curve returns to the start, and no
            // ClosePath is written.
            MoveTo(captionHandle, ellipseTopPointX, ellipseTopPointY);
            CurveTo(captionHandle, ellipseBottomRightCornerX, ellipseBottomRightCornerY, ellipseBottomRightPointX, ellipseBottomRightPointY, ellipseBottomPointX, ellipseBottomPointY);
            CurveTo(captionHandle, ellipseBottomLeftPointX, ellipseBottomLeftPointY, preEllipseLeftPointX, preEllipseLeftPointY, ellipseLeftPointX, ellipseLeftPointY);
            CurveTo(captionHandle, ellipseLeftTopCornerX, ellipseLeftTopCornerY, ellipseTopLeftPointX, ellipseTopLeftPointY, ellipseTopPoint2X, ellipseTopPoint2Y);
            CurveTo(captionHandle, ellipseTopRightPointX, ellipseTopRightPointY, ellipseRightPointX, ellipseRightPointY, ellipseRightBottomCornerX, ellipseRightBottomCornerY);
        }
        
        /// <summary>
        /// Writes an elliptical arc in the box (lastColor, filterSet, userDataCollection, line),
        /// starting at childWindow degrees and sweeping lineDisposed degrees, rotated by
        /// syncObjectMap about the box origin. It splits segments like SplitArc. childFilter and
        /// windowSet choose how the arc starts and whether it is closed.
        /// </summary>
        internal static void Arc(Stream captionHandle,
            double lastColor,
            double filterSet,
            double userDataCollection,
            double line,
            double childWindow,
            double lineDisposed,
            double syncObjectMap,
            int childFilter,
            bool windowSet)
        {
            double extent;
            int segments;

            // Example: a sweep of 270 gives 3 segments of 90 degrees, and a sweep of 45 stays as
            // one segment.
            if (Math.Abs((lineDisposed)) <= 90d)
            {
                extent = lineDisposed;
                segments = 1;
            }
            else
            {
                segments = (int)Math.Ceiling((Math.Abs(lineDisposed)) / 90d);
                extent = (lineDisposed) / segments;
            }

            var hRadius = userDataCollection / 2f;
            var vRadius = line / 2f;

            var deltaT = (double)(extent * Math.PI / 360);
            var k = (double)Math.Abs(((4.0 / 3) * (1 - Math.Cos(deltaT))) / Math.Sin(deltaT));

            // Only the first segment writes a starting operator. Later segments continue from the
            // end of the previous curve.
            bool firstCalc = true;

            for (int segment = 0; segment < segments; segment++)
            {
                // cx and cy must be recomputed on every pass because RotatePoint below overwrites
                // them in place. Computed once before the loop, the centre would be rotated again
                // for each segment.
                var cx = lastColor + userDataCollection / 2;
                var cy = filterSet + line / 2;
                var t1 = (double)((childWindow + segment * extent) * Math.PI / 180);
                var t2 = (double)((childWindow + (segment + 1) * extent) * Math.PI / 180);

                var cost1 = (double)Math.Cos(t1);
                var cost2 = (double)Math.Cos(t2);
                var sint1 = (double)Math.Sin(t1);
                var sint2 = (double)Math.Sin(t2);

                double[] segmentPoints = null;
                if (extent > 0)
                {
                    segmentPoints = new[] {cx + hRadius*cost1,
                                               cy - vRadius*sint1,

                                               cx + hRadius*(cost1 - k*sint1),
                                               cy - vRadius*(sint1 + k*cost1), 

                                               cx + hRadius*(cost2 + k*sint2),
                                               cy - vRadius*(sint2 - k*cost2), 

                                               cx + hRadius*cost2,
                                               cy - vRadius*sint2};
                }
                else
                {
                    segmentPoints = new[] {cx + hRadius*cost1,
                                               cy - vRadius*sint1,

                                               cx + hRadius*(cost1 + k*sint1),
                                               cy - vRadius*(sint1 - k*cost1), 

                                               cx + hRadius*(cost2 - k*sint2),
                                               cy - vRadius*(sint2 + k*cost2), 

                                               cx + hRadius*cost2,
                                               cy - vRadius*sint2};
                }


                // The centre is rotated too, so the pie mode's line from the centre still meets
                // the rotated arc.
                RotatePoint(lastColor, filterSet, cx, cy, syncObjectMap, out cx, out cy);
                RotatePoint(lastColor, filterSet, segmentPoints[0], segmentPoints[1], syncObjectMap, out segmentPoints[0], out segmentPoints[1]);
                RotatePoint(lastColor, filterSet, segmentPoints[2], segmentPoints[3], syncObjectMap, out segmentPoints[2], out segmentPoints[3]);
                RotatePoint(lastColor, filterSet, segmentPoints[4], segmentPoints[5], syncObjectMap, out segmentPoints[4], out segmentPoints[5]);
                RotatePoint(lastColor, filterSet, segmentPoints[6], segmentPoints[7], syncObjectMap, out segmentPoints[6], out segmentPoints[7]);

                if (firstCalc)
                {
                    // Modes 0 and 2, and mode 3 without windowSet, move to the arc start. Mode 3
                    // with windowSet draws a line to the start instead, joining an existing
                    // subpath. Any other mode writes no starting operator.
                    switch (childFilter)
                    {
                        case 0:
                        case 2:
                        case 3:
                            if (childFilter == 3 && windowSet)
                            {
                                LineTo(captionHandle, segmentPoints[0], segmentPoints[1]);
                            }
                            else
                            {
                                MoveTo(captionHandle, segmentPoints[0], segmentPoints[1]);
                            }
                            break;
                        // Mode 1 starts at the centre and draws the first radius, so the closing
                        // edge forms the second radius of a pie slice.
                        case 1:
                            MoveTo(captionHandle, cx, cy);
                            LineTo(captionHandle, segmentPoints[0], segmentPoints[1]);
                            break;
                    }

                    firstCalc = false;
                }

                CurveTo(captionHandle, 
                    segmentPoints[2],
                    segmentPoints[3],
                    segmentPoints[4],
                    segmentPoints[5],
                    segmentPoints[6],
                    segmentPoints[7]);
            }

            // Mode 2 closes with a chord from the arc end to its start, mode 1 closes back to the
            // centre, and mode 3 closes only when windowSet is true. Mode 0 leaves the arc open.
            if (childFilter == 1 || childFilter == 2 || (childFilter == 3 && windowSet))
            {
                ClosePath(captionHandle);
            } 
        }
    
        /// <summary>
        /// Writes a single cubic curve as a new subpath starting at (x0, y0).
        /// </summary>
        internal static void Bezier(Stream stream,
            double x0,
            double y0,
            double x1,
            double y1,
            double x2,
            double y2,
            double x3, 
            double y3)
        {
            MoveTo(stream, x0, y0);
            CurveTo(stream, x1, y1, x2, y2, x3, y3);
        }

        /// <summary>
        /// Reads a flat array holding a start x, y followed by groups of six numbers, one group per
        /// cubic. The length must be 2 plus a multiple of 6, and the subpath is closed at the end.
        /// </summary>
        internal static void CloseAssistant(Stream captionHandle,
            double[] lastColor)
        {
            MoveTo(captionHandle, lastColor[0], lastColor[1]);

            // Example: an 8-number array gives one curve, from indices 0-1 through controls 2-5 to
            // the end 6-7.
            for (var i = 2; i < lastColor.Length; i = i + 6)
            {
                 CurveTo(captionHandle, 
                    lastColor[i], 
                    lastColor[i + 1], 
                    lastColor[i + 2], 
                    lastColor[i + 3],
                    lastColor[i + 4],
                    lastColor[i + 5]);
            }

            ClosePath(captionHandle);
        }
       
        /// <summary>
        /// Places the named XObject with Do inside its own q/Q. filterSet and userDataCollection
        /// give the position, line and childWindow a box size, lineDisposed a rotation, and
        /// syncObjectMap and childFilter the x and y scales. windowSet and firstFilter set to -1
        /// select flips. currentCategory additionally resets the fill and stroke colours to black
        /// in DeviceGray.
        /// </summary>
        internal static void GenerateToolbox(Stream captionHandle, string lastColor,
           double filterSet,
           double userDataCollection, 
           double line,
           double childWindow,
           double lineDisposed,
           double syncObjectMap,
           double childFilter, 
           int windowSet,
           int firstFilter,
           bool currentCategory)
        {
            // The angle is negated so that a positive input rotates visually counter-clockwise on
            // the y-down page, matching RotatePoint.
            lineDisposed = -lineDisposed;
            var sinA = Math.Sin(Math.PI * lineDisposed / 180);
            var cosA = Math.Cos(Math.PI * lineDisposed / 180);

            // The default anchor is the point (x, y + h) rotated by the caller's angle about (x,
            // y). The y scale below is negative in this case, so the object hangs upward from that
            // lower edge.
            double ellipseBottomPointX = filterSet - childWindow * sinA;
            double ellipseBottomPointY = userDataCollection + childWindow * cosA;

            // With a -1 flag the sign of that axis in the scale matrix reverses, so the anchor
            // moves to the edge the flipped object now starts from. A y flip alone anchors at (x,
            // y), an x flip alone at the rotated (x + w, y + h), and both flips at the rotated (x
            // + w, y).
            if (windowSet == -1 && firstFilter == -1)
            {
                ConditionProvider.RotatePoint(filterSet, userDataCollection, filterSet + line, userDataCollection, -lineDisposed, out ellipseBottomPointX, out ellipseBottomPointY);
            }
            else if (windowSet == -1)
            {
                ellipseBottomPointX = filterSet;
                ellipseBottomPointY = userDataCollection;
            }
            else if (firstFilter == -1)
            {
                ConditionProvider.RotatePoint(filterSet, userDataCollection, filterSet + line, userDataCollection + childWindow, -lineDisposed, out ellipseBottomPointX, out ellipseBottomPointY);
            }

            // Everything up to the Q written at the end, including the colours and both cm
            // operators, is confined to this saved state.
            FunctionScope.WriteText(captionHandle, "q\n");

            // In DeviceGray a single component of 0 is black, so both fill and stroke colours are
            // set to black here.
            if (currentCategory)
            {
                SetFillColorSpace(captionHandle, "/DeviceGray");
                SetFillColor(captionHandle, new PdfGrayColorSpace(), new [] { 0d }, 0, 1);
                SetStrokeColorSpace(captionHandle, "/DeviceGray");
                SetStrokeColor(captionHandle, new PdfGrayColorSpace(), new double[] { 0 }, 0, 1);
            }

            // Translates to the anchor and rotates by the negated angle. cosA and sinA already use
            // it, so the ±sin entries form a standard rotation.
            FunctionScope.WriteNumbers(captionHandle, new[] { cosA, sinA, -sinA, cosA, ellipseBottomPointX, ellipseBottomPointY }); 
            FunctionScope.WriteText(captionHandle, "cm\n");
            // Scales the unit square. Example: with both flags 1, a zero angle and a y scale equal
            // to childWindow, the square spans y + h down to y, on top of a width of syncObjectMap
            // starting at x.
            FunctionScope.WriteNumbers(captionHandle, new[] { syncObjectMap*firstFilter, 0, 0, -childFilter*windowSet, 0, 0 });
            FunctionScope.WriteText(captionHandle, "cm\n");

            // The name is written verbatim in front of Do, so it must be a resource name in
            // content-stream form.
            var byteArray = lastColor + " Do\nQ\n";
            FunctionScope.WriteText(captionHandle, byteArray);
        }

        /// <summary>
        /// Writes one complete text object. Parameter line is the rendering mode, childWindow the
        /// character spacing, lineDisposed and syncObjectMap the position, childFilter the angle,
        /// filterSet and userDataCollection the font name and size, and lastColor the raw TJ array
        /// contents.
        /// </summary>
        internal static void WriteTextRun(Stream captionHandle,
            byte[] lastColor, 
            string filterSet,
            double userDataCollection,
            int line,
            double childWindow,
            double lineDisposed,
            double syncObjectMap,
            double childFilter)
        {
            // The order BT, font, TJ, ET must be kept. Tf and TJ are only valid inside the text
            // object that BeginText opens.
            BeginText(captionHandle, line, childWindow, lineDisposed, syncObjectMap, childFilter);
            SetFont(captionHandle, filterSet, userDataCollection);
            ShowTextArray(captionHandle, lastColor);
            EndText(captionHandle);
        }

        /// <summary>
        /// Opens a text object and sets the text matrix, the rendering mode and the character
        /// spacing together. Text-showing operators that follow must come before EndText.
        /// </summary>
        internal static void BeginText(Stream captionHandle,
            int lastColor,
            double filterSet,
            double userDataCollection,
            double line,
            double childWindow)
        {
            // The angle is negated so that a positive value turns text the same way RotatePoint
            // turns points on a y-down page.
            childWindow = -childWindow;

            var sinA = Math.Sin(Math.PI * childWindow / 180);
            var cosA = Math.Cos(Math.PI * childWindow / 180);

            FunctionScope.WriteText(captionHandle, "BT\n");
            // The matrix is cos, sin, sin, -cos. At angle 0 it is 1 0 0 -1, a vertical flip that
            // cancels a y-down user space such as the one SetYDownCoordinateSystem sets up, so
            // glyphs stay upright.
            FunctionScope.WriteNumbers(captionHandle, new[] { cosA, sinA, sinA, -cosA, userDataCollection, line }); 
            FunctionScope.WriteText(captionHandle, "Tm\n");
            FunctionScope.WriteText(captionHandle, lastColor + " Tr\n");
            SetCharacterSpacing(captionHandle, filterSet);
        }

        /// <summary>
        /// The mode is written as a long through FunctionScope.QuoteVector rather than through the
        /// double-based WriteNumbers.
        /// </summary>
        internal static void SetTextRenderingMode(Stream captionHandle,
            int lastColor)
        {
            FunctionScope.QuoteVector(captionHandle, new long[] { lastColor });
            FunctionScope.WriteText(captionHandle, "Tr\n");
        }
        
        /// <summary>
        /// The bytes are copied raw between the brackets, so they must already be valid TJ array
        /// contents: encoded strings and spacing numbers.
        /// </summary>
        internal static void ShowTextArray(Stream captionHandle, 
            byte[] lastColor)
        {
            captionHandle.WriteByte((byte)'[');
            captionHandle.Write(lastColor, 0, lastColor.Length);
            FunctionScope.WriteText(captionHandle, "] TJ\n");
        }
        
        /// <summary>
        /// Sets extra spacing applied at word boundaries with Tw.
        /// </summary>
        internal static void SetWordSpacing(Stream captionHandle, 
            double lastColor)
        {
            FunctionScope.WriteNumbers(captionHandle, new[] { lastColor });
            FunctionScope.WriteText(captionHandle, "Tw\n");
        }

        /// <summary>
        /// Td moves to the start of the next line, offset by (lastColor, filterSet) from the start
        /// of the current line. It is valid only inside BT/ET.
        /// </summary>
        internal static void MoveTextPosition(Stream captionHandle, 
            double lastColor, 
            double filterSet)
        {
            FunctionScope.WriteNumbers(captionHandle, new[] { lastColor, filterSet });
            FunctionScope.WriteText(captionHandle, "Td\n");
        }

        /// <summary>
        /// The font resource name is written verbatim, followed by the size, so it must already be
        /// in its slash-prefixed content-stream form.
        /// </summary>
        internal static void SetFont(Stream captionHandle, 
            string lastColor, 
            double filterSet)
        {
            FunctionScope.WriteText(captionHandle, lastColor + " ");
            FunctionScope.WriteNumbers(captionHandle, new[] { filterSet });
            FunctionScope.WriteText(captionHandle, "Tf\n");
        }

        /// <summary>
        /// Ends the text object opened by BeginText. Tf, Tj, TJ and Td are invalid after this until
        /// the next BT.
        /// </summary>
        internal static void EndText(Stream captionHandle)
        {
            FunctionScope.WriteText(captionHandle, "ET\n");
        }

        /// <summary>
        /// Tc adds the given amount after every glyph. BeginText writes it as part of opening a
        /// text object.
        /// </summary>
        internal static void SetCharacterSpacing(Stream captionHandle,
          double lastColor)
        {
            FunctionScope.WriteNumbers(captionHandle, new[] { lastColor });
            FunctionScope.WriteText(captionHandle, "Tc\n");
        }

        /// <summary>
        /// Tz sets horizontal scaling as a percentage, where 100 means unscaled.
        /// </summary>
        internal static void SetHorizontalScaling(Stream captionHandle,
          double lastColor)
        {
            FunctionScope.WriteNumbers(captionHandle, new[] { lastColor });
            FunctionScope.WriteText(captionHandle, "Tz\n");
        }

        /// <summary>
        /// Opens a marked-content sequence without properties. The tag and whether it already
        /// starts with a slash both go to FormInvoker.EscapeName, and the tag must not be null
        /// because StartsWith is called on it. Each BMC needs a matching EndMarkedContent.
        /// </summary>
        internal static void BeginMarkedContent(Stream captionHandle,
           string lastColor)
        {
            string tagName = FormInvoker.EscapeName(lastColor, lastColor.StartsWith("/"));

            FunctionScope.WriteText(captionHandle, tagName + " BMC\n");
        }

        /// <summary>
        /// Opens marked content with an inline property dictionary, which is written between the
        /// tag and BDC.
        /// </summary>
        internal static void BeginMarkedContent(Stream captionHandle,
            string lastColor,
           PdfCosDictionary filterSet)
        {
            string tagName = FormInvoker.EscapeName(lastColor, lastColor.StartsWith("/"));
            FunctionScope.WriteText(captionHandle, tagName + " ");
            // The dictionary is serialized straight into the same stream through a StubTable built
            // over it, so its text lands between the tag and the closing " BDC".
            var writer = new StubTable(0, captionHandle, new XmlFile(), false);
            filterSet.Save(writer, 0);
            FunctionScope.WriteText(captionHandle, " BDC\n");
        }

        /// <summary>
        /// Marks optional content. lastColor is written verbatim after /OC as the property
        /// reference, and the sequence must be closed with EndMarkedContent.
        /// </summary>
        internal static void BeginOptionalContent(Stream captionHandle,
            string lastColor)
        {
            FunctionScope.WriteText(captionHandle, "/OC " + lastColor + " BDC\n");
        }

        /// <summary>
        /// Closes the innermost BMC or BDC sequence. Each opening call needs exactly one of these.
        /// </summary>
        internal static void EndMarkedContent(Stream captionHandle)
        {
            FunctionScope.WriteText(captionHandle, "EMC\n");
        }
    }
}
