/*
 * Computes the axis-aligned bounding box of a linked list of path items, transforming each point
 * by a matrix and returning a four-element array of minimum X, minimum Y, maximum X and maximum Y.
 * The graphics-state overload takes the CTM, line width and miter limit from the state and never
 * includes the origin. Each point widens the shared array through ExtendBounds, and an optional
 * stroke margin is added at the end. DoublePair is a separate mutable holder for two doubles.
 */
using System;

namespace Mivoza.Pdf.Render.NetStandard {
    internal class PathBounds {
        public PathBounds() {
        }

        internal static double [] ComputeBounds (Mivoza.Pdf.Rendering.Core.GraphicPathItem pathItem, Mivoza.Pdf.Graphics.PdfGraphicsState graphicsState, bool includeStroke) {
            return ComputeBounds (pathItem, graphicsState.CTM, graphicsState.LineWidth, graphicsState.MiterLimit, includeStroke, false);
        }

        internal static double [] ComputeBounds (Mivoza.Pdf.Rendering.Core.GraphicPathItem pathItem, Mivoza.Pdf.Graphics.PdfMatrix matrix, double lineWidth, double miterLimit, bool includeStroke, bool includeOrigin) {
            // The layout is [minX, minY, maxX, maxY]. With a null pathItem nothing is seeded, so
            // the result stays a zero-sized box at the origin.
            double [] bounds = new double [4];
            Mivoza.Pdf.Graphics.PdfPoint point = new Mivoza.Pdf.Graphics.PdfPoint ();

            // Seeding from the first item's first point, rather than from zeros, keeps the box
            // from being pulled toward the origin. The loop visits that point again, which leaves
            // the box unchanged.
            if (pathItem != null) {
                point.X = pathItem.Points [0];
                point.Y = pathItem.Points [1];
                point = matrix.TransformPoint (point);

                bounds [0] = bounds [2] = point.X;
                bounds [1] = bounds [3] = point.Y;
            }

            // The origin goes through the same matrix, so the point it adds is the matrix's
            // translation.
            if (includeOrigin) {
                point.X = 0;
                point.Y = 0;
                point = matrix.TransformPoint (point);
                bounds = ExtendBounds (bounds, point);
            }

            while (pathItem != null) {
                // Commands 1 and 2 read one point, 3 reads three points, and 4 and 5 read two
                // points. Any other command adds nothing, but the walk still moves on to Next.
                switch (pathItem.ItemCommand) {
                    case 1:
                    case 2:
                        point.X = pathItem.Points [0];
                        point.Y = pathItem.Points [1];
                        point = matrix.TransformPoint (point);
                        bounds = ExtendBounds (bounds, point);

                        break;
                    case 3:
                        point.X = pathItem.Points [0];
                        point.Y = pathItem.Points [1];
                        point = matrix.TransformPoint (point);
                        bounds = ExtendBounds (bounds, point);

                        point.X = pathItem.Points [2];
                        point.Y = pathItem.Points [3];
                        point = matrix.TransformPoint (point);
                        bounds = ExtendBounds (bounds, point);

                        point.X = pathItem.Points [4];
                        point.Y = pathItem.Points [5];
                        point = matrix.TransformPoint (point);
                        bounds = ExtendBounds (bounds, point);
                        break;
                    case 4:
                    case 5:
                        point.X = pathItem.Points [0];
                        point.Y = pathItem.Points [1];
                        point = matrix.TransformPoint (point);
                        bounds = ExtendBounds (bounds, point);

                        point.X = pathItem.Points [2];
                        point.Y = pathItem.Points [3];
                        point = matrix.TransformPoint (point);
                        bounds = ExtendBounds (bounds, point);
                        break;
                }

                pathItem = pathItem.Next;
            }

            if (includeStroke) {
                // The margin is added after transformation, so the matrix does not scale it. For
                // lineWidth 2 and miterLimit 10, sin(5) is about -0.96, so the expansion is
                // max(-0.96, 2) * 0.5 = 1 on every side.
                double expansion = System.Math.Max (System.Math.Sin (miterLimit * 0.5), lineWidth) * 0.5;

                bounds [0] -= expansion;
                bounds [1] -= expansion;
                bounds [2] += expansion;
                bounds [3] += expansion;
            }

            return bounds;
        }

        /// <summary>
        /// Changes the array in place and returns that same array, so reassigning bounds at call
        /// sites keeps the same object.
        /// </summary>
        private static double [] ExtendBounds (double [] bounds, Mivoza.Pdf.Graphics.PdfPoint point) {
            if (point.X < bounds [0])
                bounds [0] = point.X;

            if (point.Y < bounds [1])
                bounds [1] = point.Y;

            if (point.X > bounds [2])
                bounds [2] = point.X;

            if (point.Y > bounds [3])
                bounds [3] = point.Y;

            return bounds;
        }
    }

    /// <summary>
    /// A plain mutable pair of doubles with no behaviour beyond its two properties.
    /// </summary>
    internal class DoublePair {

        private double first;
        private double second;

        internal DoublePair () {
        }

        internal DoublePair (double first, double second) {
            this.first = first;
            this.second = second;
        }

        internal double First {
            get { return first; }
            set { first = value; }
        }

        internal double Second {
            get { return second; }
            set { second = value; }
        }
    }
}
