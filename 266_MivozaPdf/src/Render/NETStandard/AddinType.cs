/*
 * Integer color arithmetic on channels in 0..255, with weights written as fixed-point fractions of
 * 256. The mixers combine two packed ARGB ints channel by channel. The separable blend functions
 * each map a backdrop channel and a source channel to one result, and the later ones are built on
 * Multiply and Screen. SetLum and SetSat work on whole RGB triples, moving one toward another's
 * luminance or channel spread, and the two wrappers chain them. The class has no fields, so
 * nothing is kept between calls.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
    internal class AddinType
    {
        /// <summary>
        /// Maps 0..255 onto 0..256 by adding the top bit, so 255 becomes 256 while 127 stays 127
        /// and 128 becomes 129; a weight of 256 then passes a value unchanged through a later
        /// &gt;&gt; 8.
        /// </summary>
        internal static int Stretch255To256(int value)
        {
            return value + (value >> 7);
        }

        /// <summary>
        /// Fixed-point product with factor in 256ths: factor 256 returns value, and factor 128
        /// halves it (200 gives 100).
        /// </summary>
        internal static int Scale(int value, int factor)
        {
            return (value * factor) >> 8;
        }

        /// <summary>
        /// Each term is truncated on its own, so 255 and 255 with weights 128 and 128 give 127 +
        /// 127 = 254.
        /// </summary>
        internal static int WeightedSum(int value1, int weight1, int value2, int weight2)
        {
            return ((value1 * weight1) >> 8) + ((value2 *
            weight2) >> 8);
        }

        /// <summary>
        /// Mixes two packed ARGB colors channel by channel with weights in 256ths. Each channel sum
        /// is cast to byte, so a sum above 255 keeps only its low eight bits, and an alpha of 128
        /// or more makes the returned int negative.
        /// </summary>
        internal static int ExtractProcess(int color1, int weight1, int color2, int weight2)
        {
            byte alpha = (byte)(((((color1 >> 24) & 255) * weight1) >> 8) + ((((color2 >> 24) & 255) * weight2) >> 8));
            byte red = (byte)(((((color1 >> 16) & 255) * weight1) >> 8) + ((((color2 >> 16) & 255) * weight2) >> 8));
            byte green = (byte)(((((color1 >> 8) & 255) * weight1) >> 8) + ((((color2 >> 8) & 255) * weight2) >> 8));
            byte blue = (byte)(((((color1 >> 0) & 255) * weight1) >> 8) + ((((color2 >> 0) & 255) * weight2) >> 8));
            return (alpha << 24) + (red << 16) + (green << 8) + blue;
        }

        /// <summary>
        /// Computes the same per-channel mix as ExtractProcess.
        /// </summary>
        internal static int DeleteBuilder(int color1, int weight1, int color2, int weight2)
        {
            byte alpha = (byte)(((((color1 >> 24) & 255) * weight1) >> 8) + ((((color2 >> 24) & 255) * weight2) >> 8));
            byte red = (byte)(((((color1 >> 16) & 255) * weight1) >> 8) + ((((color2 >> 16) & 255) * weight2) >> 8));
            byte green = (byte)(((((color1 >> 8) & 255) * weight1) >> 8) + ((((color2 >> 8) & 255) * weight2) >> 8));
            byte blue = (byte)(((((color1 >> 0) & 255) * weight1) >> 8) + ((((color2 >> 0) & 255) * weight2) >> 8));
            return (alpha << 24) + (red << 16) + (green << 8) + blue;
        }

        /// <summary>
        /// Computes baseValue + (value - baseValue) * alpha / 256: alpha 0 gives baseValue and 256
        /// gives value; value 200, base 100 and alpha 128 give 38400 &gt;&gt; 8 = 150.
        /// </summary>
        internal static int Lerp(int value, int baseValue, int alpha)
        {
            return (((((value - baseValue) * alpha) + (baseValue << 8)) >> 8));
        }

        /// <summary>
        /// Rounded value1 * value2 / 255 with no division: 255 * 255 + 128 = 65153, adding 65153
        /// &gt;&gt; 8 = 254 gives 65407, and &gt;&gt; 8 gives 255; 128 * 255 gives 128.
        /// </summary>
        internal static int Multiply(int value1, int value2)
        {
            int product = (value1 * value2) + 128;
            return ((product + (product >> 8)) >> 8);
        }

        /// <summary>
        /// Computes b + s - b*s/255: a 0 on one side returns the other input, and backdrop 255 with
        /// source 100 gives 255.
        /// </summary>
        internal static int Screen(int backdrop, int source)
        {
            return backdrop + source - Multiply(backdrop, source);
        }

        internal static int HardLight(int backdrop, int source)
        {
            // The source picks the branch. Up to 127 the backdrop is multiplied by twice the
            // source; above that it is screened with 2s - 255, so source 200 screens with 145.
            int doubled = source << 1;
            if (source <= 127)
            {
                return Multiply(backdrop, doubled);
            }

            return Screen(backdrop, doubled - 255);
        }

        internal static int ColorDodge(int backdrop, int source)
        {
            // With s' = 255 - source, the result is round(255 * backdrop / s'), saturating to 255
            // once backdrop >= s'. Reaching the division implies s' > backdrop > 0. Example:
            // backdrop 50 and source 55 give s' 200, and 25700 / 400 = 64.
            source = 255 - source;
            if (backdrop == 0)
            {
                return 0;
            }

            if (backdrop >= source)
            {
                return 255;
            }

            return ((510 * backdrop + source) / (source << 1));
        }

        /// <summary>
        /// Mirror of ColorDodge on the inverted backdrop. A white backdrop gives 255.
        /// </summary>
        internal static int ColorBurn(int backdrop, int source)
        {
            // Inverting the backdrop reuses the dodge quotient. Backdrop 200 and source 110 give
            // 55 < 110, then 255 - 28160 / 220 = 127. The source exceeds the inverted backdrop at
            // the division, so it is never zero there.
            backdrop = 255 - backdrop;
            if (backdrop == 0)
            {
                return 255;
            }

            if (backdrop >= source)
            {
                return 0;
            }
            return (255 - ((510 * backdrop + source) / (source << 1)));
        }

        internal static int SoftLight(int backdrop, int source)
        {
            // Darkening branch: the backdrop minus (255 - 2s) * b * (255 - b) / 255², built from
            // two Multiply calls.
            if (source < 128)
            {
                return backdrop - Multiply(Multiply(255 - (source << 1), backdrop), 255 - backdrop);
            }

            // With x = backdrop / 255, root is 255 * ((16x - 12)x + 4)x below 64 (x under 0.25,
            // with 3060 = 12 * 255 and 1020 = 4 * 255) and 255 * sqrt(x) otherwise. The result
            // moves the backdrop toward root by (2s - 255) / 255.
            int root;
            if (backdrop < 64)
            {
                root = Multiply(Multiply((backdrop << 4) - 3060, backdrop) + 1020, backdrop);
            }
            else
            {
                root = (int)System.Math.Sqrt(((double)(255 * backdrop)));
            }

            return backdrop + Multiply((source << 1) - 255, root - backdrop);
        }

        internal static void ConnectDatabase(int red1, int green1, int blue1, int red2, int green2, int blue2, out int resultRed, out int resultGreen, out int resultBlue)
        {
            // Returns the second color shifted to the first color's luminance.
            SetLum(red2, green2, blue2, red1, green1, blue1, out resultRed, out resultGreen, out resultBlue);

        }

        internal static void NavigateWindow(int red1, int green1, int blue1, int red2, int green2, int blue2, out int resultRed, out int resultGreen, out int resultBlue)
        {
            int tempRed, tempGreen, tempBlue;
            // First gives color 2 the luminance of color 1, then rescales that result so its max -
            // min spread matches color 1's, stretching about its own luminance.
            SetLum(red2, green2, blue2, red1, green1, blue1, out tempRed, out tempGreen, out tempBlue);
            SetSat(tempRed, tempGreen, tempBlue, red1, green1, blue1, out resultRed, out resultGreen, out resultBlue);
        }

        internal static void SetLum(int red, int green, int blue, int lumRed, int lumGreen, int lumBlue, out int resultRed, out int resultGreen, out int resultBlue)
        {
            // Luminance uses weights 77, 151 and 28, which sum to 256, with +128 for rounding; the
            // difference is added to every channel alike.
            int delta = (((((lumRed - red) * 77) + ((lumGreen - green) * 151) + ((lumBlue - blue) * 28) + 128) >> 8));
            int scale;
            int newRed = red + delta;
            int newGreen = green + delta;
            int newBlue = blue + delta;

            // A channel in -256..511 that left 0..255 has bit 8 set. Only then are channels pulled
            // toward the target luminance in 16.16 fixed point, so the brightest lands on 255
            // (delta > 0) or the darkest on 0. Example: (250,100,100) toward gray 200 has delta
            // 55, giving (305,155,155); scale 34328 then gives (255,176,176).
            if (((newRed | newGreen | newBlue) & 256) != 0)
            {
                int lum = (lumRed * 77 + lumGreen * 151 + lumBlue * 28 + 128) >> 8;
                if (delta > 0)
                {
                    int maxValue = System.Math.Max(newRed, System.Math.Max(newGreen, newBlue));
                    scale = (((255 - lum) << 16) / (maxValue - lum));
                }
                else
                {
                    int minValue = System.Math.Min(newRed, System.Math.Min(newGreen, newBlue));
                    scale = ((lum << 16) / (lum - minValue));
                }

                newRed = lum + (((newRed - lum) * scale + 32768) >> 16);
                newGreen = lum + (((newGreen - lum) * scale + 32768) >> 16);
                newBlue = lum + (((newBlue - lum) * scale + 32768) >> 16);
            }

            resultRed = newRed;
            resultGreen = newGreen;
            resultBlue = newBlue;
        }

        internal static void SetSat(int red, int green, int blue, int satRed, int satGreen, int satBlue, out int resultRed, out int resultGreen, out int resultBlue)
        {
            int minValue = System.Math.Min(red, System.Math.Min(green, blue));
            int maxValue = System.Math.Max(red, System.Math.Max(green, blue));
            // A gray input has no spread to stretch and comes back unchanged.
            if (minValue == maxValue)
            {
                resultRed = green; resultGreen = green; resultBlue = green; return;
            }
            int satMin = System.Math.Min(satRed, System.Math.Min(satGreen, satBlue));
            int lum;
            // scale is the ratio of the two spreads in 16.16 fixed point. Channels are stretched
            // about the input's luminance, not its minimum. Example: (100,150,200) with target
            // spread 255 has luminance 140 and becomes (38,166,293).
            int scale = (((System.Math.Max(satRed, System.Math.Max(satGreen, satBlue)) - satMin) << 16) /
            (maxValue - minValue)); lum = ((red * 77) + (green * 151) + (blue * 28) + 128) >> 8;
            int newRed = lum + (((red - lum) * scale + 32768) >> 16);
            int newGreen = lum + (((green - lum) * scale + 32768) >> 16);
            int newBlue = lum + (((blue - lum) * scale + 32768) >> 16);

            // If a channel left 0..255, the smaller of the factors that bring the lowest to 0 and
            // the highest to 255 is applied again about the same luminance; the example above ends
            // at (63,160,255).
            if (((newRed | newGreen | newBlue) & 256) != 0)
            {
                int lowScale, highScale;
                int lowest = System.Math.Min(newRed, System.Math.Min(newGreen, newBlue));
                int highest = System.Math.Max(newRed, System.Math.Max(newGreen, newBlue));
                if (lowest < 0)
                {
                    lowScale = ((lum << 16) / (lum - lowest));
                }
                else
                {
                    lowScale = 65536;
                }

                if (highest > 255)
                {
                    highScale = (((255 - lum) << 16) / (highest - lum));
                }
                else
                {
                    highScale = 65536;
                }

                scale = System.Math.Min(lowScale, highScale);
                newRed = lum + (((newRed - lum) * scale + 32768) >> 16);
                newGreen = lum + (((newGreen - lum) * scale + 32768) >> 16);
                newBlue = lum + (((newBlue - lum) * scale + 32768) >> 16);
            }

            resultRed = newRed;
            resultGreen = newGreen;
            resultBlue = newBlue;
        }
    }
}
