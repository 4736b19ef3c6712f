/*
 * Two interpolation modes with explicit values 1 and 3; 2 is unnamed.
 */
namespace Mivoza.Pdf.PdfFunctions
{
    public enum PdfFunctionInterpolationMode
    {
        Linear = 1,
        CubicSpline = 3
    }
}
