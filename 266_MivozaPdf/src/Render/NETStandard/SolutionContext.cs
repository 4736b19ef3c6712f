/*
 * Static helpers for PDF transformation matrices: building one from a six-number array, measuring
 * its scale, testing whether it keeps rectangles axis-aligned, and mapping a bounding box through
 * it in place. The instance constructor does nothing.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    using System;
    using Mivoza.Pdf.Core.Cos;
    using Mivoza.Pdf.Graphics;

    internal class SolutionContext
    {
        public SolutionContext()
        {
        }

        /// <summary>
        /// Square root of the absolute determinant, an average linear scale; scales of 2 and 3 give
        /// sqrt(6), about 2.45, and a mirrored matrix gives the same value as an unmirrored one.
        /// </summary>
        internal static double ScaleFactor(PdfMatrix matrix)
        {
            return Math.Sqrt(Math.Abs(matrix.M11 * matrix.M22 - matrix.M12 * matrix.M21));
        }

        internal static bool IsAxisAligned(PdfMatrix matrix)
        {
            // True when both off-diagonal terms vanish (no rotation or shear) or both diagonal
            // terms vanish, as in a quarter turn; each test uses a tolerance of about 2.2e-16.
            return (Math.Abs(matrix.M12) < 2.2204460492503131E-16 && Math.Abs(matrix.M21) < 2.2204460492503131E-16) || (Math.Abs(matrix.M11) < 2.2204460492503131E-16 && Math.Abs(matrix.M22) < 2.2204460492503131E-16);
        }

        /// <summary>
        /// Elements 0 to 5 fill M11, M12, M21, M22 and the two offsets in that order.
        /// </summary>
        internal static PdfMatrix CreateMatrix(PdfCosArray array)
        {
            double m11 = array.GetElementAsNumber(0);
            double m12 = array.GetElementAsNumber(1);
            double m21 = array.GetElementAsNumber(2);
            double m22 = array.GetElementAsNumber(3);
            double offsetX = array.GetElementAsNumber(4);
            double offsetY = array.GetElementAsNumber(5);
            return new PdfMatrix(m11, m12, m21, m22, offsetX, offsetY);
        }

        /// <summary>
        /// Transforms bounds, given as x0, y0, x1, y1, in place. With no rotation or shear only two
        /// corners are mapped, and a negative scale first swaps that axis's pair so the result
        /// stays ordered: 0,0,10,5 under M11 = -1 with no offset becomes -10,0,0,5. Otherwise all
        /// four corners are mapped and the box becomes their minimum and maximum.
        /// </summary>
        internal static void CalculateBoundBox(PdfMatrix matrix, double[] bounds)
        {
            if (Math.Abs(matrix.M12) < 2.2204460492503131E-16 && Math.Abs(matrix.M21) < 2.2204460492503131E-16)
            {
                if (matrix.M11 < 0.0)
                {
                    double swap = bounds[0];
                    bounds[0] = bounds[2];
                    bounds[2] = swap;
                }

                if (matrix.M22 < 0.0)
                {
                    double swap = bounds[1];
                    bounds[1] = bounds[3];
                    bounds[3] = swap;
                }

                PdfPoint first = matrix.TransformPoint(bounds[0], bounds[1]);
                PdfPoint second = matrix.TransformPoint(bounds[2], bounds[3]);
                bounds[0] = first.X;
                bounds[1] = first.Y;
                bounds[2] = second.X;
                bounds[3] = second.Y;
            }
            else
            {
                PdfPoint[] corners = new PdfPoint[]
                {
                    new PdfPoint(bounds[0], bounds[1]),
                    new PdfPoint(bounds[0], bounds[3]),
                    new PdfPoint(bounds[2], bounds[3]),
                    new PdfPoint(bounds[2], bounds[1])
                };
                matrix.TransformPoints(corners);
                bounds[0] = Math.Min(Math.Min(corners[0].X, corners[1].X), Math.Min(corners[2].X, corners[3].X));
                bounds[1] = Math.Min(Math.Min(corners[0].Y, corners[1].Y), Math.Min(corners[2].Y, corners[3].Y));
                bounds[2] = Math.Max(Math.Max(corners[0].X, corners[1].X), Math.Max(corners[2].X, corners[3].X));
                bounds[3] = Math.Max(Math.Max(corners[0].Y, corners[1].Y), Math.Max(corners[2].Y, corners[3].Y));
            }
        }
    }
}
