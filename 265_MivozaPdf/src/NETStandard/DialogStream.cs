/*
 * Turns drawing requests into PDF content-stream operator text written to a Stream, and computes
 * the geometry behind them, all through static methods with no shared state. The small writers
 * send their operands and operator text through BookmarkHelper. The rectangle, rounded-rectangle,
 * ellipse and arc builders compute points, turn them about the box corner with RotatePoint, and
 * then call MoveTo, LineTo, CurveTo, CurveToY and ClosePath. ClipPolygon cuts a polygon to an
 * axis-aligned box in four one-sided passes that share GetLineEquation. Angles follow
 * RotatePoint's y-down sense, and callers must pair q with Q, BT with ET, and BMC or BDC with EMC.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NETStandard {
    /// <summary>
    /// Only static members are declared, and the constructor below sets nothing.
    /// </summary>
    internal class DialogStream {
        public DialogStream() {
        }

        /// <summary>
        /// Rotates the point (activeSyncObject, previousValues) by handlerLength degrees about the
        /// pivot (addressPosition, activeWrapper) and returns it through outputCache and nextColor.
        /// It takes the point's distance and angle from the pivot, adds the turn, and rebuilds the
        /// point from cosine and sine. Inputs are value parameters and are copied on entry, so
        /// callers can pass the same variables as input and out, as the shape builders below do.
        /// </summary>
        internal static void RotatePoint(double addressPosition, double activeWrapper, double activeSyncObject, double previousValues, double handlerLength, out double outputCache, out double nextColor) {
            outputCache = activeSyncObject;
            nextColor = previousValues;
            // This is the distance from the pivot to the point. It stays fixed, so the turned
            // point lies on the same circle. A point equal to the pivot gives 0 and comes back as
            // the pivot.
            double clusterSize = System.Math.Sqrt((activeSyncObject - addressPosition) * (activeSyncObject - addressPosition) + (previousValues - activeWrapper) * (previousValues - activeWrapper));
            // The y difference is taken as pivot minus point, so angles are measured as if y grows
            // downward. A point straight above the pivot on a y-down page, which has a smaller y,
            // gets +90 degrees.
            double rotation = System.Math.Atan2(activeWrapper - previousValues, activeSyncObject - addressPosition) * 180 / System.Math.PI;
            rotation += handlerLength;
            // Worked example: pivot (0, 0), point (10, 0), turn 90. The distance is 10 and the
            // angle goes from 0 to 90, so the result is about (0, -10), which is above the pivot
            // when y grows downward. Even a turn of 0 rebuilds the point through cosine and sine,
            // so outputs match inputs only to within rounding.
            outputCache = addressPosition + clusterSize * System.Math.Cos(rotation * System.Math.PI / 180);
            // Subtracting the sine term undoes the inverted y difference used for the angle above.
            nextColor = activeWrapper - clusterSize * System.Math.Sin(rotation * System.Math.PI / 180);
        }

        /// <summary>
        /// Wraps the given numbers in a PdfMatrix and returns whatever its DeployDatabase yields.
        /// The array goes straight to the PdfMatrix constructor.
        /// </summary>
        internal static double SortCommand(double[] addressPosition) {
            PdfMatrix matrix = new PdfMatrix(addressPosition);
            return matrix.DeployDatabase();
        }

        /// <summary>
        /// Builds six numbers, in the a b c d e f order of the cm operator, that move the box
        /// addressPosition (indices 0 to 3) to the origin for a page turned by activeWrapper
        /// degrees. The numbers are read as x' = a·x + c·y + e and y' = b·x + d·y + f. Only 0, 90,
        /// 180 and 270 are recognised. Any other value, including -90 or 360, leaves the matrix
        /// null, and the caller gets null back.
        /// </summary>
        internal static double[] GetPageRotationMatrix(double[] addressPosition, int activeWrapper) {
            double[] matrix = null;
            switch (activeWrapper) {
                case 0:
                    matrix = new double[] { 1, 0, 0, 1, -addressPosition[0], -addressPosition[1] };
                    break;
                case 90:
                    // Example for 90 with box [10, 20, 110, 220]: the matrix is 0 1 -1 0 220 -10,
                    // so x' = 220 - y and y' = x - 10. Corner (10, 20) goes to (200, 0) and corner
                    // (110, 220) goes to (0, 100), so width and height swap.
                    matrix = new double[] { 0, 1, -1, 0, addressPosition[3], -addressPosition[0] };
                    break;
                case 180:
                    // For 180 both axes reverse, and the far corner (addressPosition[2],
                    // addressPosition[3]) lands on (0, 0).
                    matrix = new double[] { -1, 0, 0, -1, addressPosition[2], addressPosition[3] };
                    break;
                case 270:
                    // For 270, x' = y - addressPosition[1] and y' = addressPosition[2] - x. With
                    // the box above, (10, 20) goes to (0, 100) and (110, 220) goes to (200, 0).
                    matrix = new double[] { 0, -1, 1, 0, -addressPosition[1], addressPosition[2] };
                    break;
            }

            return matrix;
        }

        /// <summary>
        /// Returns true only when IsPointInRectangle accepts every point. An empty array gives true
        /// because the flag starts true.
        /// </summary>
        internal static bool ContainsAllPoints(PdfStandardRectangle addressPosition, PdfPoint[] activeWrapper) {
            bool hasIntersection = true;
            for (int i = 0; i < activeWrapper.Length; i++) {
                // Once the flag is false, && short-circuits, so IsPointInRectangle is not called
                // for the remaining points, though the loop still runs to the end.
                hasIntersection = hasIntersection && addressPosition.IsPointInRectangle(activeWrapper[i]);
            }

            return hasIntersection;
        }

        /// <summary>
        /// True when the rectangle's own DeleteBuilder returns a non-empty array for these points,
        /// false when it returns an empty one.
        /// </summary>
        internal static bool DeleteBuilder(PdfStandardRectangle addressPosition, PdfPoint[] activeWrapper) {
            return addressPosition.DeleteBuilder(activeWrapper).Length != 0;
        }

        /// <summary>
        /// Clips the polygon activeWrapper to the axis-aligned box whose low corner is
        /// addressPosition[0] and high corner is addressPosition[1], in the Sutherland–Hodgman
        /// manner. Each pass keeps the part of the polygon on one side of one limit and hands its
        /// vertices to the next pass. The box array needs at least two points. A polygon wholly
        /// outside comes back empty, and once a pass yields no vertices the later passes just
        /// return empty lists.
        /// </summary>
        internal static PdfPoint[] ClipPolygon(PdfPoint[] addressPosition, PdfPoint[] activeWrapper) {
            // The passes run top, right, bottom, left. The input is copied into a new list, so the
            // caller's array is never changed.
            var vertices = ClipToMaxY(addressPosition[1].Y, new List<PdfPoint>(activeWrapper));
            vertices = ClipToMaxX(addressPosition[1].X, vertices);
            vertices = ClipToMinY(addressPosition[0].Y, vertices);
            vertices = ClipToMinX(addressPosition[0].X, vertices);
            return vertices.ToArray();
        }

        /// <summary>
        /// Keeps the part of the closed polygon with Y at or below the limit addressPosition. Each
        /// vertex is paired with the next one, and the last with the first, so the closing edge is
        /// clipped too. An inside vertex is written before any crossing on its outgoing edge, which
        /// keeps the output vertices in order around the outline.
        /// </summary>
        private static List<PdfPoint> ClipToMaxY(double addressPosition, List<PdfPoint> activeWrapper) {
            List<PdfPoint> clippedPath = new List<PdfPoint>();
            int index = 0;

            while (index < activeWrapper.Count) {
                PdfPoint pathVertex = activeWrapper[index];
                // The wrap to index 0 makes the edge from the last vertex back to the first count
                // as a normal edge.
                PdfPoint neighbourNode = index == activeWrapper.Count - 1 ? activeWrapper[0] : activeWrapper[index + 1];

                // A vertex exactly on the limit counts as inside and is kept.
                if (pathVertex.Y <= addressPosition) {
                    clippedPath.Add(pathVertex);
                }

                // Only a strict crossing adds a point. An edge that merely touches the limit at
                // one end adds nothing, because the end on the line is already kept as a vertex.
                // Example with limit 10: the edge (0, 0) to (10, 20) keeps (0, 0) and adds the
                // crossing (5, 10), and (10, 20) is dropped on its own turn.
                if ((pathVertex.Y < addressPosition && neighbourNode.Y > addressPosition) ||
                    (pathVertex.Y > addressPosition && neighbourNode.Y < addressPosition)) {
                    // A vertical edge has no finite slope, so the crossing is built directly. This
                    // also avoids the division by zero in GetLineEquation.
                    if (pathVertex.X == neighbourNode.X) {
                        clippedPath.Add(new PdfPoint(pathVertex.X, addressPosition));
                    }
                    else {
                        var intersectionPoint = IntersectAtY(addressPosition, pathVertex, neighbourNode);
                        clippedPath.Add(intersectionPoint);
                    }
                }

                index++;
            }

            return clippedPath;
        }

        /// <summary>
        /// Works like ClipToMaxY but keeps X at or below the limit, using an early continue instead
        /// of a nested if.
        /// </summary>
        private static List<PdfPoint> ClipToMaxX(double addressPosition, List<PdfPoint> activeWrapper) {
            List<PdfPoint> clippedPath = new List<PdfPoint>();
            for (int index = 0; index < activeWrapper.Count; index++) {
                PdfPoint pathVertex = activeWrapper[index];
                PdfPoint neighbourNode = index == activeWrapper.Count - 1 ? activeWrapper[0] : activeWrapper[index + 1];
                if (pathVertex.X <= addressPosition) {
                    clippedPath.Add(pathVertex);
                }

                // By De Morgan, this skips the edge unless one end is strictly left of the limit
                // and the other strictly right, which is the same strict crossing test the other
                // passes use. Example with limit 5: the edge (0, 0) to (10, 20) crosses and adds
                // (5, 10).
                if ((pathVertex.X >= addressPosition || neighbourNode.X <= addressPosition) &&
                    (pathVertex.X <= addressPosition || neighbourNode.X >= addressPosition)) {
                    continue;
                }

                // A horizontal edge that crosses in X meets the limit at its own Y. Handling it
                // here avoids dividing by a zero slope in GetLineEquation.
                if (pathVertex.Y == neighbourNode.Y) {
                    clippedPath.Add(new PdfPoint(addressPosition, pathVertex.Y));
                }
                else {
                    var intersectionPoint = IntersectAtX(addressPosition, pathVertex, neighbourNode);
                    clippedPath.Add(intersectionPoint);
                }
            }

            return clippedPath;
        }

        /// <summary>
        /// Keeps the part with Y at or above the lower limit. Apart from the flipped comparisons it
        /// matches ClipToMaxY, including keeping vertices that lie on the limit.
        /// </summary>
        private static List<PdfPoint> ClipToMinY(double addressPosition, List<PdfPoint> activeWrapper) {
            List<PdfPoint> clippedPath = new List<PdfPoint>();
            int index = 0;

            while (index < activeWrapper.Count) {
                PdfPoint pathVertex = activeWrapper[index];
                PdfPoint neighbourNode = index == activeWrapper.Count - 1 ? activeWrapper[0] : activeWrapper[index + 1];

                if (pathVertex.Y >= addressPosition) {
                    clippedPath.Add(pathVertex);
                }

                if ((pathVertex.Y > addressPosition && neighbourNode.Y < addressPosition) ||
                    (pathVertex.Y < addressPosition && neighbourNode.Y > addressPosition)) {
                    // A vertical edge is handled without GetLineEquation for the same reason as in
                    // ClipToMaxY: its X difference is zero.
                    if (pathVertex.X == neighbourNode.X) {
                        clippedPath.Add(new PdfPoint(pathVertex.X, addressPosition));
                    }
                    else {
                        var intersectionPoint = IntersectAtY(addressPosition, pathVertex, neighbourNode);
                        clippedPath.Add(intersectionPoint);
                    }
                }

                index++;
            }

            return clippedPath;
        }

        /// <summary>
        /// Keeps the part with X at or above the left limit. This is the last pass, so its output
        /// is what ClipPolygon returns.
        /// </summary>
        private static List<PdfPoint> ClipToMinX(double addressPosition, List<PdfPoint> activeWrapper) {
            List<PdfPoint> clippedPath = new List<PdfPoint>();
            int index = 0;

            while (index < activeWrapper.Count) {
                PdfPoint pathVertex = activeWrapper[index];
                PdfPoint neighbourNode = index == activeWrapper.Count - 1 ? activeWrapper[0] : activeWrapper[index + 1];

                if (pathVertex.X >= addressPosition) {
                    clippedPath.Add(pathVertex);
                }

                if ((pathVertex.X < addressPosition && neighbourNode.X > addressPosition) ||
                    (pathVertex.X > addressPosition && neighbourNode.X < addressPosition)) {
                    // A horizontal edge that crosses the limit meets it at its own Y, so the point
                    // is built directly.
                    if (pathVertex.Y == neighbourNode.Y) {
                        clippedPath.Add(new PdfPoint(addressPosition, pathVertex.Y));
                    }
                    else {
                        var intersectionPoint = IntersectAtX(addressPosition, pathVertex, neighbourNode);
                        clippedPath.Add(intersectionPoint);
                    }
                }

                index++;
            }

            return clippedPath;
        }

        /// <summary>
        /// Finds where the line through the two vertices reaches X = addressPosition, using y =
        /// slope·x + intercept. clusterSize receives the slope and angle receives the intercept.
        /// The X passes call it only for edges that strictly cross the limit, so the two X values
        /// differ and the slope is finite.
        /// </summary>
        private static PdfPoint IntersectAtX(double addressPosition, PdfPoint activeWrapper, PdfPoint activeSyncObject) {
            double clusterSize;
            double angle;
            GetLineEquation(activeWrapper, activeSyncObject, out clusterSize, out angle);
            return new PdfPoint() {
                X = addressPosition,
                Y = clusterSize * addressPosition + angle,
            };
        }

        /// <summary>
        /// Finds where the line reaches Y = addressPosition, using x = (y - intercept) / slope.
        /// Callers reach it only for a strict crossing of a Y limit with unequal X values, so the
        /// edge is neither vertical nor horizontal and the slope is finite and non-zero.
        /// </summary>
        private static PdfPoint IntersectAtY(double addressPosition, PdfPoint activeWrapper, PdfPoint activeSyncObject) {
            double clusterSize;
            double angle;
            GetLineEquation(activeWrapper, activeSyncObject, out clusterSize, out angle);
            return new PdfPoint() {
                X = (addressPosition - angle) / clusterSize,
                Y = addressPosition,
            };
        }

        /// <summary>
        /// Returns the slope in activeSyncObject and the y-intercept in previousValues for the line
        /// through the two points. The intercept is y1·x2 - y2·x1 over the X difference, which
        /// equals y1 - slope·x1. Example: (0, 0) and (10, 20) give slope 2 and intercept 0. Equal X
        /// values would divide by zero, so the clip passes handle vertical edges themselves.
        /// </summary>
        private static void GetLineEquation(PdfPoint addressPosition, PdfPoint activeWrapper, out double activeSyncObject, out double previousValues) {
            activeSyncObject = (activeWrapper.Y - addressPosition.Y) / (activeWrapper.X - addressPosition.X);
            previousValues = ((addressPosition.Y * activeWrapper.X) - (activeWrapper.Y * addressPosition.X)) / (activeWrapper.X - addressPosition.X);
        }

        /// <summary>
        /// Turns an elliptical arc into cubic Bezier segments and returns them as a flat array of
        /// eight numbers per segment: start point, first control point, second control point and
        /// end point. The ellipse fills the box at (addressPosition, activeWrapper) with width
        /// activeSyncObject and height previousValues. handlerLength is the start angle and
        /// outputCache the sweep, both in degrees. Points use the centre Y minus the sine term, so
        /// positive angles run upward when y grows downward. Nothing is written to a stream.
        /// </summary>
        internal static double[] SplitArc(double addressPosition, double activeWrapper, double activeSyncObject, double previousValues, double handlerLength, double outputCache) {
            double arcAngle;
            int componentCount;
            // Sweeps of up to 90 degrees either way stay whole. Larger ones are split into
            // ceil(|sweep| / 90) equal parts: 270 gives three parts of 90, 100 gives two of 50,
            // and -200 gives three of about -66.67. Every part stays within 90 degrees.
            if (System.Math.Abs(outputCache) <= 90) {
                arcAngle = outputCache;
                componentCount = 1;
            }
            else {
                componentCount = (int)System.Math.Ceiling(System.Math.Abs(outputCache) / 90);
                arcAngle = outputCache / componentCount;
            }

            // There are eight numbers per segment, so a 270-degree sweep gives a 24-element array.
            double[] components = new double[componentCount * 8];
            double radiusX = activeSyncObject / 2;
            double radiusY = previousValues / 2;
            // angleRadians is half the segment sweep in radians, so alpha = 4/3 · (1 - cos) / sin
            // equals 4/3 · tan(sweep / 4), the usual control-arm length for a cubic that follows a
            // circular arc. For a 90-degree part it is about 0.5523 of the radius. Abs keeps alpha
            // positive, and the sign of the sweep is handled by the branch below.
            double angleRadians = (double)(arcAngle * System.Math.PI / 360);
            double alpha = (double)System.Math.Abs(1.3333333333333333 * (1 - System.Math.Cos(angleRadians)) / System.Math.Sin(angleRadians));
            for (int i = 0; i < componentCount; i++) {
                double centerX = addressPosition + activeSyncObject / 2;
                double centerY = activeWrapper + previousValues / 2;
                double beta1 = (double)((handlerLength + i * arcAngle) * System.Math.PI / 180.0);
                double beta2 = (double)((handlerLength + (i + 1) * arcAngle) * System.Math.PI / 180.0);
                double cosBeta1 = (double)System.Math.Cos(beta1);
                double cosBeta2 = (double)System.Math.Cos(beta2);
                double sinBeta1 = (double)System.Math.Sin(beta1);
                double sinBeta2 = (double)System.Math.Sin(beta2);
                // Because alpha is always positive, the direction of the control arms must follow
                // the sweep. For a positive sweep, the first arm points along increasing angle
                // from the start and the second points back from the end. The else branch mirrors
                // both arms for a negative sweep.
                if (arcAngle > 0) {
                    // Example: box (0, 0, 200, 100), start 0, sweep 90. The centre is (100, 50)
                    // and the radii are 100 and 50. The start is (200, 50), the first control
                    // about (200, 22.4), the second about (155.2, 0), and the end about (100, 0).
                    components[8 * i + 0] = centerX + radiusX * cosBeta1;
                    components[8 * i + 1] = centerY - radiusY * sinBeta1;
                    components[8 * i + 2] = centerX + radiusX * (cosBeta1 - alpha * sinBeta1);
                    components[8 * i + 3] = centerY - radiusY * (sinBeta1 + alpha * cosBeta1);
                    components[8 * i + 4] = centerX + radiusX * (cosBeta2 + alpha * sinBeta2);
                    components[8 * i + 5] = centerY - radiusY * (sinBeta2 - alpha * cosBeta2);
                    components[8 * i + 6] = centerX + radiusX * cosBeta2;
                    components[8 * i + 7] = centerY - radiusY * sinBeta2;
                }
                else {
                    components[8 * i + 0] = centerX + radiusX * cosBeta1;
                    components[8 * i + 1] = centerY - radiusY * sinBeta1;
                    components[8 * i + 2] = centerX + radiusX * (cosBeta1 + alpha * sinBeta1);
                    components[8 * i + 3] = centerY - radiusY * (sinBeta1 - alpha * cosBeta1);
                    components[8 * i + 4] = centerX + radiusX * (cosBeta2 - alpha * sinBeta2);
                    components[8 * i + 5] = centerY - radiusY * (sinBeta2 + alpha * cosBeta2);
                    components[8 * i + 6] = centerX + radiusX * cosBeta2;
                    components[8 * i + 7] = centerY - radiusY * sinBeta2;
                }
            }

            return components;
        }

        /// <summary>
        /// Writes cm operators that move the origin and flip or turn the axes for a page rotation
        /// of outputCache degrees, so later drawing can use a y-down system. The numbers
        /// activeWrapper, activeSyncObject, previousValues and handlerLength supply the
        /// translation, chosen per rotation. Only 0, 90, 180, 270 and -90 write anything; any other
        /// value writes nothing at all.
        /// </summary>
        internal static void SetYDownCoordinateSystem(Stream addressPosition, double activeWrapper, double activeSyncObject, double previousValues, double handlerLength, int outputCache) {
            // Each cm applies before the ones already in effect, so a point first gets the flip
            // and then the translation. At 0, (0, 10) flips to (0, -10) and then moves to
            // (activeWrapper, handlerLength - 10), which is 10 units below the new origin in the
            // unflipped space.
            if (outputCache == 0) {
                BookmarkHelper.WriteText(addressPosition, "1 0 0 1 ");
                BookmarkHelper.WriteNumbers(addressPosition, new[] { activeWrapper, handlerLength });
                BookmarkHelper.WriteText(addressPosition, "cm\n");
                BookmarkHelper.WriteText(addressPosition, "1 0 0 -1 0 0 cm\n");
            }

            // At 90, a point (x, y) is flipped, then turned, and ends at (activeWrapper + y,
            // activeSyncObject + x), so the two axes swap.
            if (outputCache == 90) {
                BookmarkHelper.WriteText(addressPosition, "1 0 0 1 ");
                BookmarkHelper.WriteNumbers(addressPosition, new[] { activeWrapper, activeSyncObject });
                BookmarkHelper.WriteText(addressPosition, "cm\n");
                BookmarkHelper.WriteText(addressPosition, "0 1 -1 0 0 0 cm\n");
                BookmarkHelper.WriteText(addressPosition, "1 0 0 -1 0 0 cm\n");
            }

            // At 180, a single -1 0 0 1 stands in for a rotation plus a flip, because a half turn
            // followed by a y flip leaves only the x reversal. A point (x, y) ends at
            // (previousValues - x, activeSyncObject + y).
            if (outputCache == 180) {
                BookmarkHelper.WriteText(addressPosition, "1 0 0 1 ");
                BookmarkHelper.WriteNumbers(addressPosition, new[] { previousValues, activeSyncObject });
                BookmarkHelper.WriteText(addressPosition, "cm\n");
                BookmarkHelper.WriteText(addressPosition, "-1 0 0 1 0 0 cm\n");
            }

            // 270 and -90 describe the same turn, so both write the translation to
            // (previousValues, handlerLength), a quarter turn the other way, and the flip.
            if (outputCache == 270 || outputCache == -90) {
                BookmarkHelper.WriteText(addressPosition, "1 0 0 1 ");
                BookmarkHelper.WriteNumbers(addressPosition, new[] { previousValues, handlerLength });
                BookmarkHelper.WriteText(addressPosition, "cm\n");
                BookmarkHelper.WriteText(addressPosition, "0 -1 1 0 0 0 cm\n");
                BookmarkHelper.WriteText(addressPosition, "1 0 0 -1 0 0 cm\n");
            }
        }

        /// <summary>
        /// Like the other small writers below, it sends the operand through
        /// BookmarkHelper.WriteNumbers and appends the operator text right after it, with no
        /// separator of its own.
        /// </summary>
        internal static void SetLineWidth(Stream addressPosition, double activeWrapper) {
            BookmarkHelper.WriteNumbers(addressPosition, new[] { activeWrapper });
            BookmarkHelper.WriteText(addressPosition, "w\n");
        }

        /// <summary>
        /// M sets the miter limit, the ratio beyond which a mitered join is drawn beveled.
        /// </summary>
        internal static void SetMiterLimit(Stream addressPosition, double activeWrapper) {
            BookmarkHelper.WriteNumbers(addressPosition, new[] { activeWrapper });
            BookmarkHelper.WriteText(addressPosition, "M\n");
        }

        /// <summary>
        /// J takes the cap style as an integer code, which is widened to double so WriteNumbers can
        /// be reused.
        /// </summary>
        internal static void SetLineCap(Stream addressPosition, int activeWrapper) {
            BookmarkHelper.WriteNumbers(addressPosition, new double[] { activeWrapper });
            BookmarkHelper.WriteText(addressPosition, "J\n");
        }

        /// <summary>
        /// j takes the join style code, widened to double in the same way.
        /// </summary>
        internal static void SetLineJoin(Stream addressPosition, int activeWrapper) {
            BookmarkHelper.WriteNumbers(addressPosition, new double[] { activeWrapper });
            BookmarkHelper.WriteText(addressPosition, "j\n");
        }

        /// <summary>
        /// Writes the dash operator d: the dash lengths in brackets, then the phase.
        /// </summary>
        internal static void SetDashPattern(Stream addressPosition, double[] activeWrapper, double activeSyncObject) {
            // A null array writes the solid-line form [] 0 d and ignores the phase. A non-null but
            // empty array still writes the given phase.
            if (activeWrapper == null) {
                BookmarkHelper.WriteText(addressPosition, "[] 0 d\n");
                return;
            }

            BookmarkHelper.WriteText(addressPosition, "[");
            BookmarkHelper.WriteNumbers(addressPosition, activeWrapper);
            BookmarkHelper.WriteText(addressPosition, "] ");
            BookmarkHelper.WriteNumbers(addressPosition, new[] { activeSyncObject });
            BookmarkHelper.WriteText(addressPosition, "d\n");
        }

        /// <summary>
        /// Concatenates a b c d e f onto the current matrix with cm. The new matrix applies before
        /// the one in effect, as traced in SetYDownCoordinateSystem.
        /// </summary>
        internal static void ConcatMatrix(Stream addressPosition,
                                  double activeWrapper, double activeSyncObject, double previousValues,
                                  double handlerLength, double outputCache, double nextColor) {
            BookmarkHelper.WriteNumbers(addressPosition, new double[] { activeWrapper, activeSyncObject, previousValues, handlerLength, outputCache, nextColor });
            BookmarkHelper.WriteText(addressPosition, "cm\n");
        }

        /// <summary>
        /// The name is written verbatim before gs, with no escaping and no added slash.
        /// </summary>
        internal static void SetExtGState(Stream addressPosition, string activeWrapper) {
            BookmarkHelper.WriteText(addressPosition, activeWrapper);
            BookmarkHelper.WriteText(addressPosition, " gs\n");
        }

        /// <summary>
        /// Each q must be balanced by a later Q (RestoreGraphicsState) in the same stream.
        /// </summary>
        internal static void SaveGraphicsState(Stream addressPosition) {
            BookmarkHelper.WriteText(addressPosition, "q\n");
        }

        /// <summary>
        /// Q pops the state pushed by the matching q, undoing any cm, colour or clip set since
        /// then.
        /// </summary>
        internal static void RestoreGraphicsState(Stream addressPosition) {
            BookmarkHelper.WriteText(addressPosition, "Q\n");
        }

        /// <summary>
        /// W marks the current path as the clip using the non-zero rule, and n then ends the path
        /// without painting it, so the clip takes effect without anything being drawn.
        /// </summary>
        internal static void ClipNonZero(Stream addressPosition) {
            BookmarkHelper.WriteText(addressPosition, "W\nn\n");
        }

        /// <summary>
        /// Even-odd counterpart of ClipNonZero.
        /// </summary>
        internal static void ClipEvenOdd(Stream addressPosition) {
            BookmarkHelper.WriteText(addressPosition, "W*\nn\n");
        }

        /// <summary>
        /// The colour space name is written verbatim before CS; DrawXObject passes /DeviceGray
        /// here.
        /// </summary>
        internal static void SetStrokeColorSpace(Stream addressPosition, string activeWrapper) {
            BookmarkHelper.WriteText(addressPosition, activeWrapper);
            BookmarkHelper.WriteText(addressPosition, " CS\n");
        }

        /// <summary>
        /// This is the fill counterpart, written before cs.
        /// </summary>
        internal static void SetFillColorSpace(Stream addressPosition, string activeWrapper) {
            BookmarkHelper.WriteText(addressPosition, activeWrapper);
            BookmarkHelper.WriteText(addressPosition, " cs\n");
        }

        /// <summary>
        /// Writes the components and then the stroke operator taken from the colour space object,
        /// so one call serves any space that supplies a StrokeOperator. The two integers go
        /// straight to the WriteNumbers overload; DrawXObject passes 0 and 1 with a one-element
        /// array.
        /// </summary>
        internal static void SetStrokeColor(Stream addressPosition, PdfColorSpace activeWrapper, double[] activeSyncObject, int previousValues, int handlerLength) {
            BookmarkHelper.WriteNumbers(addressPosition, activeSyncObject, previousValues, handlerLength);
            BookmarkHelper.WriteText(addressPosition, activeWrapper.StrokeOperator + "\n");
        }

        /// <summary>
        /// The components and the pattern name are each skipped when null, so the call can write
        /// SCN alone, only a name, only components, or components followed by a name.
        /// </summary>
        internal static void SetStrokeColorN(Stream addressPosition, PdfColorSpace activeWrapper, string activeSyncObject, double[] previousValues, int handlerLength, int outputCache) {
            if (previousValues != null)
                BookmarkHelper.WriteNumbers(addressPosition, previousValues, handlerLength, outputCache);
            if (activeSyncObject != null)
                BookmarkHelper.WriteText(addressPosition, activeSyncObject + " ");
            BookmarkHelper.WriteText(addressPosition, "SCN\n");
        }

        /// <summary>
        /// This is the fill counterpart of SetStrokeColor; the operator comes from FillOperator.
        /// </summary>
        internal static void SetFillColor(Stream addressPosition, PdfColorSpace activeWrapper, double[] activeSyncObject, int previousValues, int handlerLength) {
            BookmarkHelper.WriteNumbers(addressPosition, activeSyncObject, previousValues, handlerLength);
            BookmarkHelper.WriteText(addressPosition, activeWrapper.FillOperator + "\n");
        }

        /// <summary>
        /// Fill version of SetStrokeColorN: optional components, then an optional pattern name, then
        /// scn.
        /// </summary>
        internal static void SetFillColorN(Stream addressPosition, PdfColorSpace activeWrapper, string activeSyncObject, double[] previousValues, int handlerLength, int outputCache) {
            if (previousValues != null)
                BookmarkHelper.WriteNumbers(addressPosition, previousValues, handlerLength, outputCache);
            if (activeSyncObject != null)
                BookmarkHelper.WriteText(addressPosition, activeSyncObject + " ");
            BookmarkHelper.WriteText(addressPosition, "scn\n");
        }

        /// <summary>
        /// S strokes the current path and ends it.
        /// </summary>
        internal static void Stroke(Stream addressPosition) {
            BookmarkHelper.WriteText(addressPosition, "S\n");
        }

        /// <summary>
        /// f fills using the non-zero winding rule. f* below uses even-odd instead, which matters
        /// when subpaths overlap, as with Polygons.
        /// </summary>
        internal static void FillNonZero(Stream addressPosition) {
            BookmarkHelper.WriteText(addressPosition, "f\n");
        }

        internal static void FillEvenOdd(Stream addressPosition) {
            BookmarkHelper.WriteText(addressPosition, "f*\n");
        }

        /// <summary>
        /// B fills with non-zero and then strokes, in one operator; B* does the same with even-odd.
        /// </summary>
        internal static void FillStrokeNonZero(Stream addressPosition) {
            BookmarkHelper.WriteText(addressPosition, "B\n");
        }

        internal static void FillStrokeEvenOdd(Stream addressPosition) {
            BookmarkHelper.WriteText(addressPosition, "B*\n");
        }

        /// <summary>
        /// n ends the path without painting it; ClipNonZero and ClipEvenOdd write it after W.
        /// </summary>
        internal static void EndPath(Stream addressPosition) {
            BookmarkHelper.WriteText(addressPosition, "n\n");
        }

        /// <summary>
        /// sh paints the named shading over the current clip; the name is written verbatim.
        /// </summary>
        internal static void PaintShading(Stream addressPosition, string activeWrapper) {
            BookmarkHelper.WriteText(addressPosition, activeWrapper);
            BookmarkHelper.WriteText(addressPosition, " sh\n");
        }

        /// <summary>
        /// h closes the current subpath with a straight line back to its start.
        /// </summary>
        internal static void ClosePath(Stream addressPosition) {
            BookmarkHelper.WriteText(addressPosition, "h\n");
        }

        /// <summary>
        /// m starts a new subpath at (activeWrapper, activeSyncObject).
        /// </summary>
        internal static void MoveTo(Stream addressPosition, double activeWrapper, double activeSyncObject) {
            BookmarkHelper.WriteNumbers(addressPosition, new double[] { activeWrapper, activeSyncObject });
            BookmarkHelper.WriteText(addressPosition, "m\n");
        }

        internal static void LineTo(Stream addressPosition, double activeWrapper, double activeSyncObject) {
            BookmarkHelper.WriteNumbers(addressPosition, new double[] { activeWrapper, activeSyncObject });
            BookmarkHelper.WriteText(addressPosition, "l\n");
        }

        /// <summary>
        /// c appends a cubic curve from the current point: two control points, then the end point.
        /// </summary>
        internal static void CurveTo(Stream addressPosition,
                                    double activeWrapper, double activeSyncObject, double previousValues,
                                    double handlerLength, double outputCache, double nextColor) {
            BookmarkHelper.WriteNumbers(addressPosition, new double[] { activeWrapper, activeSyncObject, previousValues, handlerLength, outputCache, nextColor });
            BookmarkHelper.WriteText(addressPosition, "c\n");
        }

        /// <summary>
        /// v uses the current point as the first control point, so only the second control point
        /// and the end are given.
        /// </summary>
        internal static void CurveToV(Stream stream, double x2, double y2, double x3, double y3) {
            BookmarkHelper.WriteNumbers(stream, new double[] { x2, y2, x3, y3 });
            BookmarkHelper.WriteText(stream, "v\n");
        }

        /// <summary>
        /// y uses the end point as the second control point; EditXmlFile draws its corners this
        /// way.
        /// </summary>
        internal static void CurveToY(Stream stream,
                                   double x1, double y1, double x3, double y3) {
            BookmarkHelper.WriteNumbers(stream, new double[] { x1, y1, x3, y3 });
            BookmarkHelper.WriteText(stream, "y\n");
        }

        /// <summary>
        /// Each call starts a new subpath, so consecutive lines are not joined.
        /// </summary>
        internal static void Line(Stream addressPosition, double activeWrapper, double activeSyncObject, double previousValues, double handlerLength) {
            MoveTo(addressPosition, activeWrapper, activeSyncObject);
            LineTo(addressPosition, previousValues, handlerLength);
        }

        /// <summary>
        /// Draws a rectangle at (activeWrapper, activeSyncObject) with width previousValues and
        /// height handlerLength, turned by outputCache degrees about that first corner. The first
        /// corner is the pivot, so it is written unrotated. The other three corners are turned with
        /// RotatePoint, and the path is closed with h.
        /// </summary>
        internal static void Rectangle(Stream addressPosition,
                                   double activeWrapper, double activeSyncObject, double previousValues, double handlerLength, double outputCache) {
            double pointX, pointY;
            // Example: corner (0, 0), width 10, height 5, turn 90. The corners (10, 0), (10, 5)
            // and (0, 5) come out at about (0, -10), (5, -10) and (5, 0).
            RotatePoint(activeWrapper, activeSyncObject, activeWrapper + previousValues, activeSyncObject, outputCache, out pointX, out pointY);
            double point1X, point1Y;
            RotatePoint(activeWrapper, activeSyncObject, activeWrapper + previousValues, activeSyncObject + handlerLength, outputCache, out point1X, out point1Y);
            double point2X, point2Y;
            RotatePoint(activeWrapper, activeSyncObject, activeWrapper, activeSyncObject + handlerLength, outputCache, out point2X, out point2Y);
            MoveTo(addressPosition, activeWrapper, activeSyncObject);
            LineTo(addressPosition, pointX, pointY);
            LineTo(addressPosition, point1X, point1Y);
            LineTo(addressPosition, point2X, point2Y);
            ClosePath(addressPosition);
        }

        /// <summary>
        /// Draws a rounded rectangle whose box is at (activeWrapper, activeSyncObject) with width
        /// previousValues and height handlerLength, turned by optionsList degrees about that
        /// corner. Each rounded corner cuts outputCache / 2 from the horizontal edges and nextColor
        /// / 2 from the vertical ones. Each corner is drawn as one y curve whose single control
        /// point is the box corner itself.
        /// </summary>
        internal static void EditXmlFile(Stream addressPosition, double activeWrapper, double activeSyncObject, double previousValues, double handlerLength, double outputCache, double nextColor, double optionsList) {
            double point1X = activeWrapper, point1Y = activeSyncObject;
            double point2X = activeWrapper + previousValues, point2Y = activeSyncObject;
            double point3X = activeWrapper + previousValues, point3Y = activeSyncObject + handlerLength;
            double point4X = activeWrapper, point4Y = activeSyncObject + handlerLength;
            // Points 1 to 4 are the box corners, and points 5 to 12 are where the straight edges
            // stop. Example: box (0, 0, 100, 50), outputCache 20, nextColor 10 gives points 5 and
            // 6 at (10, 0) and (90, 0), 7 and 8 at (100, 5) and (100, 45), 9 and 10 at (90, 50)
            // and (10, 50), and 11 and 12 at (0, 45) and (0, 5).
            double point5X = point1X + outputCache / 2, point5Y = point1Y;
            double point6X = point2X - outputCache / 2, point6Y = point2Y;
            double point7X = point2X, point7Y = point2Y + nextColor / 2;
            double point8X = point3X, point8Y = point3Y - nextColor / 2;
            double point9X = point3X - outputCache / 2, point9Y = point3Y;
            double point10X = point4X + outputCache / 2, point10Y = point4Y;
            double point11X = point4X, point11Y = point4Y - nextColor / 2;
            double point12X = point1X, point12Y = point1Y + nextColor / 2;
            // Point 1 is the pivot and is not passed through RotatePoint. Each other point is
            // turned in place through its own variables.
            RotatePoint(activeWrapper, activeSyncObject, point2X, point2Y, optionsList, out point2X, out point2Y);
            RotatePoint(activeWrapper, activeSyncObject, point3X, point3Y, optionsList, out point3X, out point3Y);
            RotatePoint(activeWrapper, activeSyncObject, point4X, point4Y, optionsList, out point4X, out point4Y);
            RotatePoint(activeWrapper, activeSyncObject, point5X, point5Y, optionsList, out point5X, out point5Y);
            RotatePoint(activeWrapper, activeSyncObject, point6X, point6Y, optionsList, out point6X, out point6Y);
            RotatePoint(activeWrapper, activeSyncObject, point7X, point7Y, optionsList, out point7X, out point7Y);
            RotatePoint(activeWrapper, activeSyncObject, point8X, point8Y, optionsList, out point8X, out point8Y);
            RotatePoint(activeWrapper, activeSyncObject, point9X, point9Y, optionsList, out point9X, out point9Y);
            RotatePoint(activeWrapper, activeSyncObject, point10X, point10Y, optionsList, out point10X, out point10Y);
            RotatePoint(activeWrapper, activeSyncObject, point11X, point11Y, optionsList, out point11X, out point11Y);
            RotatePoint(activeWrapper, activeSyncObject, point12X, point12Y, optionsList, out point12X, out point12Y);
            // The outline starts at point 5 and goes around the box, alternating a straight edge
            // with a corner curve.
            MoveTo(addressPosition, point5X, point5Y);
            LineTo(addressPosition, point6X, point6Y);
            CurveToY(addressPosition, point2X, point2Y, point7X, point7Y);
            LineTo(addressPosition, point8X, point8Y);
            CurveToY(addressPosition, point3X, point3Y, point9X, point9Y);
            LineTo(addressPosition, point10X, point10Y);
            CurveToY(addressPosition, point4X, point4Y, point11X, point11Y);
            LineTo(addressPosition, point12X, point12Y);
            // The last curve ends on point 5, the start, so the outline meets itself without a
            // ClosePath; no h is written.
            CurveToY(addressPosition, point1X, point1Y, point5X, point5Y);
        }

        /// <summary>
        /// Draws a rounded rectangle with the same box and turn parameters as EditXmlFile, but each
        /// corner is a full cubic c curve whose two control points sit on the edges rather than at
        /// the corner. The corner radii are half of outputCache and half of nextColor, and the
        /// control arms are 0.55 of those radii.
        /// </summary>
        internal static void DisconnectPciture(Stream addressPosition,
                             double activeWrapper, double activeSyncObject, double previousValues, double handlerLength,
                             double outputCache, double nextColor, double optionsList) {
            // 0.55 is close to the 0.5523 control-arm factor that makes a cubic follow a quarter
            // circle, so the corners come out nearly elliptical.
            double shp = 0.55;
            double hx = outputCache / 2;
            double hy = nextColor / 2;
            // Example: box (0, 0, 100, 50), outputCache 20, nextColor 10 gives hx 10 and hy 5. The
            // first edge runs from (10, 0) to (90, 0), and the first corner curves through
            // controls (95.5, 0) and (100, 2.25) to (100, 5).
            double point1X = activeWrapper + hx, point1Y = activeSyncObject;
            double point2X = activeWrapper + previousValues - hx, point2Y = activeSyncObject;
            double point3X = point2X + shp * hx, point3Y = activeSyncObject;
            double point4X = activeWrapper + previousValues, point4Y = activeSyncObject + hy - shp * hy;
            double point5X = activeWrapper + previousValues, point5Y = activeSyncObject + hy;
            double point6X = activeWrapper + previousValues, point6Y = activeSyncObject + handlerLength - hy;
            double point7X = activeWrapper + previousValues, point7Y = activeSyncObject + handlerLength - hy + shp * hy;
            double point8X = activeWrapper + previousValues - hx + shp * hx, point8Y = activeSyncObject + handlerLength;
            double point9X = activeWrapper + previousValues - hx, point9Y = activeSyncObject + handlerLength;
            double point10X = activeWrapper + hx, point10Y = activeSyncObject + handlerLength;
            double point11X = point10X - shp * hx, point11Y = activeSyncObject + handlerLength;
            double point12X = activeWrapper, point12Y = activeSyncObject + handlerLength - hy + shp * hy;
            double point13X = activeWrapper, point13Y = activeSyncObject + handlerLength - hy;
            double point14X = activeWrapper, point14Y = activeSyncObject + hy;
            double point15X = activeWrapper, point15Y = activeSyncObject + hy - shp * hy;
            double point16X = activeWrapper + hx - shp * hx, point16Y = activeSyncObject;
            // Point 17 keeps an unrotated copy of point 1 and is turned separately, so the final
            // curve ends on the turned start point.
            double point17X = point1X, point17Y = point1Y;
            // Unlike in EditXmlFile, point 1 here lies on an edge rather than at the pivot, so it
            // must be turned too.
            RotatePoint(activeWrapper, activeSyncObject, point1X, point1Y, optionsList, out point1X, out point1Y);
            RotatePoint(activeWrapper, activeSyncObject, point2X, point2Y, optionsList, out point2X, out point2Y);
            RotatePoint(activeWrapper, activeSyncObject, point3X, point3Y, optionsList, out point3X, out point3Y);
            RotatePoint(activeWrapper, activeSyncObject, point4X, point4Y, optionsList, out point4X, out point4Y);
            RotatePoint(activeWrapper, activeSyncObject, point5X, point5Y, optionsList, out point5X, out point5Y);
            RotatePoint(activeWrapper, activeSyncObject, point6X, point6Y, optionsList, out point6X, out point6Y);
            RotatePoint(activeWrapper, activeSyncObject, point7X, point7Y, optionsList, out point7X, out point7Y);
            RotatePoint(activeWrapper, activeSyncObject, point8X, point8Y, optionsList, out point8X, out point8Y);
            RotatePoint(activeWrapper, activeSyncObject, point9X, point9Y, optionsList, out point9X, out point9Y);
            RotatePoint(activeWrapper, activeSyncObject, point10X, point10Y, optionsList, out point10X, out point10Y);
            RotatePoint(activeWrapper, activeSyncObject, point11X, point11Y, optionsList, out point11X, out point11Y);
            RotatePoint(activeWrapper, activeSyncObject, point12X, point12Y, optionsList, out point12X, out point12Y);
            RotatePoint(activeWrapper, activeSyncObject, point13X, point13Y, optionsList, out point13X, out point13Y);
            RotatePoint(activeWrapper, activeSyncObject, point14X, point14Y, optionsList, out point14X, out point14Y);
            RotatePoint(activeWrapper, activeSyncObject, point15X, point15Y, optionsList, out point15X, out point15Y);
            RotatePoint(activeWrapper, activeSyncObject, point16X, point16Y, optionsList, out point16X, out point16Y);
            RotatePoint(activeWrapper, activeSyncObject, point17X, point17Y, optionsList, out point17X, out point17Y);
            // Four straight edges alternate with four corner curves. The last curve ends at point
            // 17, the start, and no h is written.
            MoveTo(addressPosition, point1X, point1Y);
            LineTo(addressPosition, point2X, point2Y);
            CurveTo(addressPosition, point3X, point3Y, point4X, point4Y, point5X, point5Y);
            LineTo(addressPosition, point6X, point6Y);
            CurveTo(addressPosition, point7X, point7Y, point8X, point8Y, point9X, point9Y);
            LineTo(addressPosition, point10X, point10Y);
            CurveTo(addressPosition, point11X, point11Y, point12X, point12Y, point13X, point13Y);
            LineTo(addressPosition, point14X, point14Y);
            CurveTo(addressPosition, point15X, point15Y, point16X, point16Y, point17X, point17Y);
        }

        /// <summary>
        /// Draws one closed polygon from a flat array of x, y pairs: a move to the first pair, a
        /// line to each later pair, then h. The array needs at least two numbers and an even
        /// length, because the loop reads index i + 1 for each pair. For example, [0, 0, 10, 0, 10,
        /// 10] gives a triangle.
        /// </summary>
        internal static void Polygon(Stream addressPosition, double[] activeWrapper) {
            MoveTo(addressPosition, activeWrapper[0], activeWrapper[1]);
            for (int i = 2; i < activeWrapper.Length; i += 2) {
                LineTo(addressPosition, activeWrapper[i], activeWrapper[i + 1]);
            }

            ClosePath(addressPosition);
        }

        /// <summary>
        /// Each polygon becomes its own closed subpath within one path, so the fill that follows
        /// decides, by its non-zero or even-odd rule, whether overlaps form holes.
        /// </summary>
        internal static void Polygons(Stream addressPosition, double[][] activeWrapper) {
            for (int i = 0; i < activeWrapper.Length; i++) {
                Polygon(addressPosition, activeWrapper[i]);
            }
        }

        /// <summary>
        /// Draws an ellipse filling the box at (activeWrapper, activeSyncObject) with width
        /// previousValues and height handlerLength, as four quarter cubic curves with control arms
        /// 0.55 of each half-axis. The whole outline turns by outputCache degrees about the box
        /// corner (activeWrapper, activeSyncObject), not about the ellipse centre.
        /// </summary>
        internal static void Ellipse(Stream addressPosition,
                                  double activeWrapper, double activeSyncObject, double previousValues, double handlerLength,
                                  double outputCache) {
            double shp = 0.55;
            double hx = previousValues / 2;
            double hy = handlerLength / 2;
            // The path starts at the middle of the right side. Example: box (0, 0, 100, 50) gives
            // half-axes 50 and 25, a start of (100, 25), and controls (100, 38.75) and (77.5, 50);
            // the first quarter ends at (50, 50).
            double point1X = activeWrapper + previousValues, point1Y = activeSyncObject + hy;
            double point2X = activeWrapper + previousValues, point2Y = activeSyncObject + hy + shp * hy;
            double point3X = activeWrapper + hx + shp * hx, point3Y = activeSyncObject + handlerLength;
            double point4X = activeWrapper + hx, point4Y = activeSyncObject + handlerLength;
            double point5X = activeWrapper + hx - shp * hx, point5Y = activeSyncObject + handlerLength;
            double point6X = activeWrapper, point6Y = activeSyncObject + hy + shp * hy;
            double point7X = activeWrapper, point7Y = activeSyncObject + hy;
            double point8X = activeWrapper, point8Y = activeSyncObject + hy - shp * hy;
            double point9X = activeWrapper + hx - shp * hx, point9Y = activeSyncObject;
            double point10X = activeWrapper + hx, point10Y = activeSyncObject;
            double point11X = activeWrapper + hx + shp * hx, point11Y = activeSyncObject;
            double point12X = activeWrapper + previousValues, point12Y = activeSyncObject + hy - shp * hy;
            double point13X = activeWrapper + previousValues, point13Y = activeSyncObject + hy;
            RotatePoint(activeWrapper, activeSyncObject, point1X, point1Y, outputCache, out point1X, out point1Y);
            RotatePoint(activeWrapper, activeSyncObject, point2X, point2Y, outputCache, out point2X, out point2Y);
            RotatePoint(activeWrapper, activeSyncObject, point3X, point3Y, outputCache, out point3X, out point3Y);
            RotatePoint(activeWrapper, activeSyncObject, point4X, point4Y, outputCache, out point4X, out point4Y);
            RotatePoint(activeWrapper, activeSyncObject, point5X, point5Y, outputCache, out point5X, out point5Y);
            RotatePoint(activeWrapper, activeSyncObject, point6X, point6Y, outputCache, out point6X, out point6Y);
            RotatePoint(activeWrapper, activeSyncObject, point7X, point7Y, outputCache, out point7X, out point7Y);
            RotatePoint(activeWrapper, activeSyncObject, point8X, point8Y, outputCache, out point8X, out point8Y);
            RotatePoint(activeWrapper, activeSyncObject, point9X, point9Y, outputCache, out point9X, out point9Y);
            RotatePoint(activeWrapper, activeSyncObject, point10X, point10Y, outputCache, out point10X, out point10Y);
            RotatePoint(activeWrapper, activeSyncObject, point11X, point11Y, outputCache, out point11X, out point11Y);
            RotatePoint(activeWrapper, activeSyncObject, point12X, point12Y, outputCache, out point12X, out point12Y);
            RotatePoint(activeWrapper, activeSyncObject, point13X, point13Y, outputCache, out point13X, out point13Y);
            // The quarters pass through the middle of the y + height side, the left side, and the
            // middle of the y side before returning to point 13, which equals point 1; no h is
            // written.
            MoveTo(addressPosition, point1X, point1Y);
            CurveTo(addressPosition, point2X, point2Y, point3X, point3Y, point4X, point4Y);
            CurveTo(addressPosition, point5X, point5Y, point6X, point6Y, point7X, point7Y);
            CurveTo(addressPosition, point8X, point8Y, point9X, point9Y, point10X, point10Y);
            CurveTo(addressPosition, point11X, point11Y, point12X, point12Y, point13X, point13Y);
        }

        /// <summary>
        /// Writes an elliptical arc as cubic segments, using the same splitting as SplitArc,
        /// and then rotates every point by optionsList degrees about (activeWrapper,
        /// activeSyncObject). windowCache selects how the path starts and ends. With 0 the path is
        /// left open. With 1 it starts at the centre, which gives a pie shape. With 2 it is closed
        /// as a chord. With 3 it is closed when queryCollection is true and also joins the current
        /// path with a line instead of a move.
        /// </summary>
        internal static void Arc(Stream addressPosition,
                                   double activeWrapper, double activeSyncObject, double previousValues, double handlerLength,
                                   double outputCache, double nextColor, double optionsList,
                                   int windowCache, bool queryCollection) {
            // The sweep nextColor is split as in SplitArc. outputCache is the start angle, and the
            // box is at (activeWrapper, activeSyncObject) with size previousValues by
            // handlerLength.
            double arcAngle;
            int componentCount;
            if (System.Math.Abs(nextColor) <= 90) {
                arcAngle = nextColor;
                componentCount = 1;
            }
            else {
                componentCount = (int)System.Math.Ceiling(System.Math.Abs(nextColor) / 90);
                arcAngle = nextColor / componentCount;
            }

            double radiusX = previousValues / 2;
            double radiusY = handlerLength / 2;
            double angleRadians = (double)(arcAngle * System.Math.PI / 360);
            double alpha = (double)System.Math.Abs(1.3333333333333333 * (1 - System.Math.Cos(angleRadians)) / System.Math.Sin(angleRadians));
            bool isFirstArc = true;
            for (int i = 0; i < componentCount; i++) {
                double centerX = activeWrapper + previousValues / 2;
                double centerY = activeSyncObject + handlerLength / 2;
                double beta1 = (double)((outputCache + i * arcAngle) * System.Math.PI / 180.0);
                double beta2 = (double)((outputCache + (i + 1) * arcAngle) * System.Math.PI / 180.0);
                double cosBeta1 = (double)System.Math.Cos(beta1);
                double cosBeta2 = (double)System.Math.Cos(beta2);
                double sinBeta1 = (double)System.Math.Sin(beta1);
                double sinBeta2 = (double)System.Math.Sin(beta2);
                double[] components = null;
                if (arcAngle > 0) {
                    components = new double[] { centerX + radiusX * cosBeta1, centerY - radiusY * sinBeta1,
                                                centerX + radiusX * (cosBeta1 - alpha * sinBeta1), centerY - radiusY * (sinBeta1 + alpha * cosBeta1),
                                                centerX + radiusX * (cosBeta2 + alpha * sinBeta2), centerY - radiusY * (sinBeta2 - alpha * cosBeta2),
                                                centerX + radiusX * cosBeta2, centerY - radiusY * sinBeta2 };
                }
                else {
                    components = new double[] { centerX + radiusX * cosBeta1, centerY - radiusY * sinBeta1,
                                                centerX + radiusX * (cosBeta1 + alpha * sinBeta1), centerY - radiusY * (sinBeta1 - alpha * cosBeta1),
                                                centerX + radiusX * (cosBeta2 - alpha * sinBeta2), centerY - radiusY * (sinBeta2 + alpha * cosBeta2),
                                                centerX + radiusX * cosBeta2, centerY - radiusY * sinBeta2 };
                }

                // The centre is turned as well, because the pie case starts there. All points are
                // turned about the box corner, not the centre.
                RotatePoint(activeWrapper, activeSyncObject, centerX, centerY, optionsList, out centerX, out centerY);
                RotatePoint(activeWrapper, activeSyncObject, components[0], components[1], optionsList, out components[0], out components[1]);
                RotatePoint(activeWrapper, activeSyncObject, components[2], components[3], optionsList, out components[2], out components[3]);
                RotatePoint(activeWrapper, activeSyncObject, components[4], components[5], optionsList, out components[4], out components[5]);
                RotatePoint(activeWrapper, activeSyncObject, components[6], components[7], optionsList, out components[6], out components[7]);

                // Only the first segment writes a start; later segments continue from the end
                // point the previous curve left.
                if (isFirstArc) {
                    switch (windowCache) {
                        case 0:
                        case 2:
                        case 3:
                            // & on two bools evaluates both sides but gives the same result as &&.
                            // For 3 with queryCollection true, the arc is joined by a line from
                            // the current point, so a path must already be in progress.
                            if (windowCache == 3 & queryCollection)
                                LineTo(addressPosition, components[0], components[1]);
                            else
                                MoveTo(addressPosition, components[0], components[1]);
                            break;
                        case 1:
                            MoveTo(addressPosition, centerX, centerY);
                            LineTo(addressPosition, components[0], components[1]);
                            break;
                    }

                    isFirstArc = false;
                }

                // Each segment adds one c curve, whose start is the current point left by the
                // move, the line or the previous curve.
                CurveTo(addressPosition, components[2], components[3], components[4], components[5], components[6],
                                  components[7]);
            }

            // & binds tighter than ||, so this reads as 1, or 2, or (3 and queryCollection).
            // Closing a pie returns to the centre, and closing a chord draws a straight line from
            // the arc's end back to its start.
            if (windowCache == 1 || windowCache == 2 || windowCache == 3 & queryCollection) {
                ClosePath(addressPosition);
            }
        }

        /// <summary>
        /// Starts a new subpath at (x0, y0) and adds one cubic curve with controls (x1, y1) and
        /// (x2, y2), ending at (x3, y3). The path is left open.
        /// </summary>
        internal static void Bezier(Stream stream,
                            double x0, double y0, double x1,
                            double y1, double x2, double y2,
                            double x3, double y3) {
            MoveTo(stream, x0, y0);
            CurveTo(stream, x1, y1, x2,
                              y2, x3, y3);
        }

        /// <summary>
        /// Draws a closed path of cubic curves from a flat array. The first pair is the start, and
        /// each following group of six numbers is one curve: two control points, then the end
        /// point. The length must be 2 plus a multiple of 6, because each group reads up to index i
        /// + 5. For example, [0, 0, 0, 5, 5, 10, 10, 10] gives one curve. The subpath is closed
        /// with h.
        /// </summary>
        internal static void EnableResource(Stream addressPosition, double[] activeWrapper) {
            MoveTo(addressPosition, activeWrapper[0], activeWrapper[1]);
            for (int i = 2; i < activeWrapper.Length; i += 6) {
                CurveTo(addressPosition, activeWrapper[i], activeWrapper[i + 1],
                                  activeWrapper[i + 2], activeWrapper[i + 3], activeWrapper[i + 4],
                                  activeWrapper[i + 5]);
            }

            ClosePath(addressPosition);
        }

        /// <summary>
        /// Places the XObject named activeWrapper in the box at (activeSyncObject, previousValues)
        /// with width handlerLength and height outputCache, turned by nextColor degrees about that
        /// corner, inside its own q and Q. optionsList and windowCache scale the XObject's space,
        /// and previousLog and queryCollection multiply those scales. A previousLog of -1 mirrors
        /// horizontally, and a queryCollection of -1 removes the vertical flip the second cm
        /// otherwise applies.
        /// </summary>
        internal static void DrawXObject(Stream addressPosition, string activeWrapper,
                                 double activeSyncObject, double previousValues, double handlerLength,
                                 double outputCache, double nextColor, double optionsList,
                                 double windowCache, int queryCollection, int previousLog, bool parentUri) {
            // The angle is negated so the cm rotation below matches the y-down sense of
            // RotatePoint. It is negated again when passed to RotatePoint.
            nextColor = -nextColor;
            double angleSin = System.Math.Sin(3.141592653589793 * nextColor / 180);
            double angleCos = System.Math.Cos(3.141592653589793 * nextColor / 180);
            // The default origin is the point (x, y + height) turned about the box corner by the
            // negated angle, computed directly with sine and cosine. With the vertical flip from
            // the second cm, the XObject grows from there back toward y.
            double pointX = activeSyncObject - outputCache * angleSin;
            double pointY = previousValues + outputCache * angleCos;
            // Each -1 multiplier reverses one axis in the second cm, so the origin moves to the
            // corner from which the reversed axes still cover the box. Both at -1 use (x + width,
            // y); queryCollection -1 alone uses (x, y); previousLog -1 alone uses (x + width, y +
            // height). The turned corners go through RotatePoint with the original angle.
            if (queryCollection == -1 && previousLog == -1) {
                RotatePoint(activeSyncObject, previousValues, activeSyncObject + handlerLength, previousValues, -nextColor, out pointX, out pointY);
            }
            else if (queryCollection == -1) {
                pointX = activeSyncObject;
                pointY = previousValues;
            }
            else if (previousLog == -1) {
                RotatePoint(activeSyncObject, previousValues, activeSyncObject + handlerLength, previousValues + outputCache, -nextColor, out pointX, out pointY);
            }

            // The q pairs with the Q written after Do, so the cm matrices and any colour change
            // below stay local to this XObject.
            BookmarkHelper.WriteText(addressPosition, "q\n");
            // With parentUri set, fill and stroke are both set to DeviceGray 0 before drawing.
            if (parentUri) {
                SetFillColorSpace(addressPosition, "/DeviceGray");
                SetFillColor(addressPosition, new PdfGrayColorSpace(), new double[] { 0.0 }, 0, 1);
                SetStrokeColorSpace(addressPosition, "/DeviceGray");
                SetStrokeColor(addressPosition, new PdfGrayColorSpace(), new double[] { 0.0 }, 0, 1);
            }

            // This is a rotation by the negated angle plus the chosen origin; -angleSin in the
            // third slot makes it a standard rotation matrix.
            BookmarkHelper.WriteNumbers(addressPosition, new[] { angleCos, angleSin, -angleSin, angleCos, pointX, pointY });
            BookmarkHelper.WriteText(addressPosition, "cm\n");
            // Example: box (10, 20) with width 30, height 40, angle 0, optionsList 30, windowCache
            // 40, both multipliers 1. The first cm moves the origin to (10, 60) and the second
            // scales by 30 and -40, so XObject point (0, 0) lands on (10, 60) and (1, 1) lands on
            // (40, 20), filling the box.
            BookmarkHelper.WriteNumbers(addressPosition, new[] { optionsList * previousLog, 0, 0, -windowCache * queryCollection, 0, 0 });
            BookmarkHelper.WriteText(addressPosition, "cm\n");
            // The name is written verbatim before Do, and the Q in the same write restores the
            // saved state.
            BookmarkHelper.WriteText(addressPosition, activeWrapper + " Do\nQ\n");
        }

        /// <summary>
        /// Writes one complete text object. BeginText sets the matrix, render mode and character
        /// spacing; then come the font and size, the raw TJ body, and ET. handlerLength is the
        /// render mode, and outputCache, nextColor, optionsList and windowCache are character
        /// spacing, x, y and angle, in BeginText's order.
        /// </summary>
        internal static void WriteTextRun(Stream addressPosition, byte[] activeWrapper, string activeSyncObject,
                                 double previousValues, int handlerLength,
                                 double outputCache, double nextColor, double optionsList,
                                 double windowCache) {
            BeginText(addressPosition, handlerLength, outputCache,
                           nextColor, optionsList, windowCache);
            SetFont(addressPosition, activeSyncObject, previousValues);
            ShowTextArray(addressPosition, activeWrapper);
            EndText(addressPosition);
        }

        /// <summary>
        /// Opens a text object with BT but never closes it; the caller must finish the run and
        /// write ET, as WriteTextRun does through EndText.
        /// </summary>
        internal static void BeginText(Stream addressPosition,
                                  int activeWrapper, double activeSyncObject, double previousValues, double handlerLength, double outputCache) {
            // The angle is negated before use, so a positive angle rotates the text the same way
            // RotatePoint turns points in y-down coordinates.
            outputCache = -outputCache;
            double angleSin = System.Math.Sin(3.141592653589793 * outputCache / 180);
            double angleCos = System.Math.Cos(3.141592653589793 * outputCache / 180);
            BookmarkHelper.WriteText(addressPosition, "BT\n");
            // The matrix (cos, sin, sin, -cos) combines the rotation with a vertical flip, so
            // glyphs come out upright in the y-down space set up by SetYDownCoordinateSystem. At angle 0 it
            // becomes 1 0 0 -1 x y.
            BookmarkHelper.WriteNumbers(addressPosition, new[] { angleCos, angleSin, angleSin, -angleCos, previousValues, handlerLength });
            BookmarkHelper.WriteText(addressPosition, "Tm\n");
            BookmarkHelper.WriteText(addressPosition, activeWrapper.ToString() + " Tr\n");
            // Character spacing is set inside the text object, after Tm and Tr.
            SetCharacterSpacing(addressPosition, activeSyncObject);
        }

        /// <summary>
        /// The render mode is written through the integer writer, unlike BeginText, which
        /// formats it with ToString.
        /// </summary>
        internal static void SetTextRenderingMode(Stream addressPosition, int activeWrapper) {
            BookmarkHelper.WriteIntegers(addressPosition, new long[] { activeWrapper });
            BookmarkHelper.WriteText(addressPosition, "Tr\n");
        }

        /// <summary>
        /// The bytes are copied verbatim between [ and ] TJ, so the caller must supply an already
        /// encoded array body of strings and kerning numbers. Nothing is escaped here.
        /// </summary>
        internal static void ShowTextArray(Stream addressPosition, byte[] activeWrapper) {
            addressPosition.WriteByte((byte)'[');
            addressPosition.Write(activeWrapper, 0, activeWrapper.Length);
            BookmarkHelper.WriteText(addressPosition, "] TJ\n");
        }

        /// <summary>
        /// Tw adds the given spacing after each single-byte space code (32) in shown text.
        /// </summary>
        internal static void SetWordSpacing(Stream addressPosition, double activeWrapper) {
            BookmarkHelper.WriteNumbers(addressPosition, new[] { activeWrapper });
            BookmarkHelper.WriteText(addressPosition, "Tw\n");
        }

        /// <summary>
        /// Td moves to the start of the next line, offset by the two values from the start of the
        /// current line. It is a text-positioning operator, so it belongs between BT and ET.
        /// </summary>
        internal static void MoveTextPosition(Stream addressPosition, double activeWrapper, double activeSyncObject) {
            BookmarkHelper.WriteNumbers(addressPosition, new[] { activeWrapper, activeSyncObject });
            BookmarkHelper.WriteText(addressPosition, "Td\n");
        }

        /// <summary>
        /// The font resource name is written verbatim with a trailing space, followed by the size
        /// and Tf.
        /// </summary>
        internal static void SetFont(Stream addressPosition, string activeWrapper, double activeSyncObject) {
            BookmarkHelper.WriteText(addressPosition, activeWrapper + " ");
            BookmarkHelper.WriteNumbers(addressPosition, new[] { activeSyncObject });
            BookmarkHelper.WriteText(addressPosition, "Tf\n");
        }

        /// <summary>
        /// ET closes the text object that BeginText opened.
        /// </summary>
        internal static void EndText(Stream addressPosition) {
            BookmarkHelper.WriteText(addressPosition, "ET\n");
        }

        /// <summary>
        /// Tc adds the given amount after each glyph; BeginText calls this for the run's spacing.
        /// </summary>
        internal static void SetCharacterSpacing(Stream addressPosition, double activeWrapper) {
            BookmarkHelper.WriteNumbers(addressPosition, new[] { activeWrapper });
            BookmarkHelper.WriteText(addressPosition, "Tc\n");
        }

        /// <summary>
        /// Tz takes a percentage, so 100 leaves glyph widths unchanged.
        /// </summary>
        internal static void SetHorizontalScaling(Stream addressPosition, double activeWrapper) {
            BookmarkHelper.WriteNumbers(addressPosition, new double[] { activeWrapper });
            BookmarkHelper.WriteText(addressPosition, "Tz\n");
        }

        /// <summary>
        /// The second argument tells EscapeName whether the tag already begins with a slash, and
        /// the escaped name is then written before BMC. A null tag fails at StartsWith.
        /// </summary>
        internal static void BeginMarkedContent(Stream addressPosition, string activeWrapper) {
            string name = EditorInfo.EscapeName(activeWrapper, activeWrapper.StartsWith("/"));
            BookmarkHelper.WriteText(addressPosition, name + " BMC\n");
        }

        /// <summary>
        /// The property dictionary is serialized straight into the content stream between the tag
        /// and BDC. Every BDC or BMC must be matched by a later EndMarkedContent, which writes EMC.
        /// </summary>
        internal static void BeginMarkedContent(Stream addressPosition, string activeWrapper, PdfCosDictionary activeSyncObject) {
            string name = EditorInfo.EscapeName(activeWrapper, activeWrapper.StartsWith("/"));
            BookmarkHelper.WriteText(addressPosition, name + " ");
            // The writer wraps the same stream, so whatever the dictionary writes through it lands
            // right after the tag's trailing space.
            ConditionInvoker writer = new ConditionInvoker(0, addressPosition, new XmlFile(), false);
            activeSyncObject.DetachPlugin(writer, 0L);
            BookmarkHelper.WriteText(addressPosition, " BDC\n");
        }

        /// <summary>
        /// Unlike the BeginMarkedContent overloads, this writes the optional-content name verbatim,
        /// without EscapeName, after the fixed /OC tag. The block still needs a closing EMC.
        /// </summary>
        internal static void BeginOptionalContent(Stream addressPosition, string activeWrapper) {
            BookmarkHelper.WriteText(addressPosition, "/OC " + activeWrapper + " BDC\n");
        }

        /// <summary>
        /// EMC closes the innermost BMC or BDC block, whichever overload opened it.
        /// </summary>
        internal static void EndMarkedContent(Stream addressPosition) {
            BookmarkHelper.WriteText(addressPosition, "EMC\n");
        }
    }
}
