/*
 * Represents an integer axis-aligned rectangle by its two corners, with Width and Height as plain
 * differences, and offers intersection and union. The double constructor sorts the corners and
 * rounds outward. The int constructors and direct field writes keep whatever order they are given,
 * and Normalize can sort them afterward. Intersect and Union treat X1 > X2 as a box to ignore and
 * X1 == X2 as an empty one. Both may return one of their arguments itself rather than a new box,
 * so writing to the result can change an input.
 */
using System.ComponentModel;

namespace Mivoza.Pdf.Rendering.Core
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class BoundingBox
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int X1;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int Y1;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int X2;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int Y2;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public BoundingBox()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public BoundingBox(int x1, int y1, int x2, int y2)
        {
            X1 = x1;
            X2 = x2;
            Y1 = y1;
            Y2 = y2;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public BoundingBox(BoundingBox src)
        {
            X1 = src.X1;
            Y1 = src.Y1;
            X2 = src.X2;
            Y2 = src.Y2;
        }

        /// <summary>
        /// Sorts each axis, then floors the low corner and ceils the high one with a 0.001
        /// tolerance, so values a hair past an integer gain no pixel. Example: 9.9995 gives X1 10
        /// and 20.0004 gives X2 20, while 9.5 and 20.5 give 9 and 21.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public BoundingBox(double x1, double y1, double x2, double y2)
        {
            if (x1 > x2)
            {
                double tempX = x2;
                x2 = x1;
                x1 = tempX;
            }
            if (y1 > y2)
            {
                double tempY = y2;
                y2 = y1;
                y1 = tempY;
            }
            X1 = (int)System.Math.Floor(x1 + 0.001);
            Y1 = (int)System.Math.Floor(y1 + 0.001);
            X2 = (int)System.Math.Ceiling(x2 - 0.001);
            Y2 = (int)System.Math.Ceiling(y2 - 0.001);
        }

        /// <summary>
        /// Computed as X2 - X1 with no absolute value, so an unsorted box has a negative width;
        /// Height works the same way.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int Width
        {
            get
            {
                return X2 - X1;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int Height
        {
            get
            {
                return Y2 - Y1;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Normalize()
        {
            if (X1 > X2)
            {
                int tempX = X2;
                X2 = X1;
                X1 = tempX;
            }
            if (Y1 > Y2)
            {
                int tempY = Y2;
                Y2 = Y1;
                Y1 = tempY;
            }
        }

        /// <summary>
        /// Returns the corners in the order X1, Y1, X2, Y2, widened to double.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public double[] ToArray()
        {
            return new double[] { X1, Y1, X2, Y2 };
        }

        /// <summary>
        /// Only X is tested for the ignore and zero-width cases. A zero-width input gives a new
        /// (0,0,0,0) box, and so does a disjoint pair. Example: [0 0 10 10] and [5 5 20 20] give [5
        /// 5 10 10].
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static BoundingBox Intersect(BoundingBox a, BoundingBox b)
        {
            // The inverted box is skipped, and the other argument is returned as the same
            // reference.
            if (a.X1 > a.X2)
            {
                return b;
            }
            if (b.X1 > b.X2)
            {
                return a;
            }
            BoundingBox result = new BoundingBox(0, 0, 0, 0);
            if (a.X1 == a.X2 || b.X1 == b.X2)
            {
                return result;
            }

            result.X1 = a.X1 < b.X1 ? b.X1 : a.X1;
            result.Y1 = a.Y1 < b.Y1 ? b.Y1 : a.Y1;
            result.X2 = a.X2 > b.X2 ? b.X2 : a.X2;
            result.Y2 = a.Y2 > b.Y2 ? b.Y2 : a.Y2;
            if (result.X2 < result.X1 || result.Y2 < result.Y1)
            {
                result.X1 = result.Y1 = result.X2 = result.Y2 = 0;
            }
            return result;
        }

        /// <summary>
        /// Follows the same rules as the returning Intersect. Overlaps and empty results are
        /// written into the object r already points to, so r must then be non-null; the ignore
        /// cases instead repoint r at a or b.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Intersect(BoundingBox a, BoundingBox b, ref BoundingBox r)
        {
            if (a.X1 > a.X2)
            {
                r = b;
                return;
            }
            if (b.X1 > b.X2)
            {
                r = a;
                return;
            }
            if (a.X1 == a.X2 || b.X1 == b.X2)
            {
                r.X1 = r.Y1 = r.X2 = r.Y2 = 0;
                return;
            }

            r.X1 = a.X1 < b.X1 ? b.X1 : a.X1;
            r.Y1 = a.Y1 < b.Y1 ? b.Y1 : a.Y1;
            r.X2 = a.X2 > b.X2 ? b.X2 : a.X2;
            r.Y2 = a.Y2 > b.Y2 ? b.Y2 : a.Y2;
            if (r.X2 < r.X1 || r.Y2 < r.Y1)
            {
                r.X1 = r.Y1 = r.X2 = r.Y2 = 0;
            }
        }

        /// <summary>
        /// An inverted argument is returned itself, with a checked first, and a zero-width one
        /// yields the other argument. Otherwise the covering box is built: [0 0 10 10] and [5 5 20
        /// 20] give [0 0 20 20].
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static BoundingBox Union(BoundingBox a, BoundingBox b)
        {
            BoundingBox result = new BoundingBox(0, 0, 0, 0);
            if (a.X1 > a.X2)
            {
                return a;
            }
            if (b.X1 > b.X2)
            {
                return b;
            }
            if (a.X1 == a.X2)
            {
                return b;
            }
            if (b.X1 == b.X2)
            {
                return a;
            }

            result.X1 = a.X1 < b.X1 ? a.X1 : b.X1;
            result.Y1 = a.Y1 < b.Y1 ? a.Y1 : b.Y1;
            result.X2 = a.X2 > b.X2 ? a.X2 : b.X2;
            result.Y2 = a.Y2 > b.Y2 ? a.Y2 : b.Y2;
            return result;
        }

        /// <summary>
        /// Compares field by field, so an unsorted box and its Normalize result compare unequal.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool AreEqual(BoundingBox a, BoundingBox b)
        {
            return (a.X1 == b.X1) && (a.Y1 == b.Y1) && (a.X2 == b.X2) && (a.Y2 == b.Y2);
        }

        public override string ToString()
        {
            return string.Format("[{0} {1} {2} {3}]", X1, Y1, X2, Y2);
        }
    }
}
