/*
 * Inclusive integer range checks: IsBetween accepts its bounds in either order, while
 * IsBetweenMinMax needs min first.
 */
namespace PriraTor.Ocr.Tesseract.Extensions
{
    public static class Int32Extensions
    {
        public static bool IsBetween(this int input, int value1, int value2)
        {
            return (value1 < value2) ? input >= value1 && input <= value2 : input >= value2 && input <= value1;
        }

        public static bool IsBetweenMinMax(this int input, int min, int max)
        {
            return input >= min && input <= max;
        }
    }
}
