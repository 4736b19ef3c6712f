/*
 * Small numeric helpers for colour and geometry: scaling a colour channel by an alpha value in
 * integer arithmetic, linear interpolation between two points, and the bounding rectangle of a
 * point array. The methods are static and independent of each other.
 */
namespace Mivoza.Pdf.NetStandard
{
    using Mivoza.Pdf;
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;
    using Mivoza.Pdf.Core.Filters;
    using Mivoza.Pdf.Graphics;

    internal class ClientDictionary
    {
        #region Internal Methods

        /// <summary>
        /// Approximates color * alpha / 255 with rounding, using shifts instead of division. For
        /// 255 and 255 it gives 255 (65153, then 254, then 65407 &gt;&gt; 8), and for 128 and 255
        /// it gives 128.
        /// </summary>
        internal static int GenerateContext(int color, int alpha)
        {
            int value = color * alpha + 128;
            return ((value + (value >> 8)) >> 8);
        }

        /// <summary>
        /// Maps value linearly from startX..endX onto startY..endY, so 5 in 0..10 onto 100..200
        /// gives 150. Equal X ends return startY instead of dividing by zero.
        /// </summary>
        internal static double Interpolate(double value, double startX, double endX, double startY, double endY)
        {
            if (startX == endX)
            {
                return startY;
            }

            if (startY == endY)
            {
                return startY;
            }

            return (startY + ((value - startX) * (endY - startY)) / (endX - startX));
        }

        internal static PdfVisualRectangle GetBounds(PdfPoint[] points)
        {
            // Extremes start at ±999,999,999, so an empty array yields a rectangle at that corner
            // with negative width and height.
            double minX = 9.99999999E8;
            double maxX = -9.99999999E8;

            double minY = 9.99999999E8;
            double maxY = -9.99999999E8;

            for (int i = 0; i < points.Length; i++)
            {
                if (points[i].X < minX)
                {
                    minX = points[i].X;
                }

                if (points[i].X > maxX)
                {
                    maxX = points[i].X;
                }

                if (points[i].Y < minY)
                {
                    minY = points[i].Y;
                }

                if (points[i].Y > maxY)
                {
                    maxY = points[i].Y;
                }
            }

            return new PdfVisualRectangle(minX, minY, (maxX - minX), (maxY - minY));
        }

        #endregion Internal Methods
    }
}
