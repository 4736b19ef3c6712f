namespace PriraTor.WebApps.Indexing.Helpers.Ocr
{
    internal static class OcrHelpers
    {
        public static int GetClosest90DegreeAngle(float? rotation)
        {
            if (!rotation.HasValue)
            {
                return 0;
            }

            // Wraps negative values into 0..360: -30 becomes 330, which rounds to 360 and then to
            // 0.
            var result = (rotation.Value % 360 + 360) % 360;

            // Midpoints round to even, so 45 gives 0 and 135 gives 180. NaN throws on the decimal
            // cast.
            int angle = (int)Math.Round((decimal)(result / 90d)) * 90;

            // converting back to 0-360
            if (angle == 360)
            {
                angle = 0;
            }

            return angle;
        }

        // The Azure Forms Recognizer stage passes a word box's baseline angle, a double.
        public static int GetClosest90DegreeAngle(double rotation) => GetClosest90DegreeAngle((float?)rotation);
    }
}
