/*
 * Small numeric helpers: an 8-bit multiply with rounded division by 255, linear interpolation, and
 * the axis-aligned bounding box of a point set.
 */
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NETStandard
{
    internal class NumericHelper
    {
        internal static int MultiplyComponents(int first, int second)
        {
            // Gives first*second/255 rounded without dividing: adding 128, then product>>8, before
            // the final shift corrects the /256 approximation; e.g. 255*255 gives 65153, and
            // (65153+254)>>8 = 255.
            int product = first * second + 128;
            return
                (product + (product >> 8)) >> 8;
        }

        internal static double Interpolate(double x, double x0, double x1, double y0, double y1)
        {
            // Equal x endpoints return y0 rather than dividing by zero; otherwise x=5 on 0..10
            // mapped to 0..100 gives 50.
            if (x0 == x1)
            {
                return y0;
            }

            if (y0 == y1)
            {
                return y0;
            }

            return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
        }

        internal static PdfVisualRectangle GetBoundingRectangle(PdfPoint[] points)
        {
            // Top ends as the smallest Y and bottom as the largest; an empty array keeps the
            // sentinels, giving a width and height of -1999999998.
            double left = 999999999; // Left-most X.
            double right = -999999999; // Right-most X.
            double top = 999999999; // Top-most Y.
            double bottom = -999999999; // Bottom-most Y.

            for (int i = 0; i < points.Length; i++)
            {
                if (points[i].X < left)
                {
                    left = points[i].X;
                }

                if (points[i].X > right)
                {
                    right = points[i].X;
                }

                if (points[i].Y < top)
                {
                    top = points[i].Y;
                }

                if (points[i].Y > bottom)
                {
                    bottom = points[i].Y;
                }
            }

            return new Graphics.PdfVisualRectangle(left, top, right - left, bottom - top);
        }
    }
}
