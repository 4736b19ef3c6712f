/*
 * Converts lengths between inches, millimetres and centimetres by the fixed factor of 25.4. The
 * decimal overloads do their arithmetic in decimal, with that factor cast.
 */
namespace PriraTor.Drawing
{
    /// <summary>
    /// Converts lengths between inches and metric units (25.4 millimetres to the inch).
    /// </summary>
    public static class UnitConverter
    {
        public const double MILLIMETRES_PER_INCH = 25.4;

        public static double MillimetresToInches(double millimetres) => millimetres / MILLIMETRES_PER_INCH;

        public static decimal MillimetresToInches(decimal millimetres) => millimetres / (decimal)MILLIMETRES_PER_INCH;

        public static double InchesToMillimetres(double inches) => inches * MILLIMETRES_PER_INCH;

        public static decimal InchesToMillimetres(decimal inches) => inches * (decimal)MILLIMETRES_PER_INCH;

        /// <summary>
        /// Millimetres divided by ten: 2 inches give 50.8 mm, so 5.08 cm.
        /// </summary>
        public static double InchesToCentimetres(double inches) => inches * MILLIMETRES_PER_INCH / 10.0;
    }
}
