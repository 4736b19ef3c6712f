/*
 * Builds ready-made spot colors, one static read-only property per named shade. Each getter
 * creates a new PdfExponentialFunction, sets its C1 array to four fixed values, puts that function
 * as the tint transform of a new PdfSeparationColorSpace together with the shade's colorant name,
 * and passes the space to the PdfPantoneColor constructor. Nothing is cached or shared between
 * properties, so every read allocates a new color, space and function, and two reads of the same
 * property return distinct objects. Adding a shade means copying one getter and changing its name,
 * colorant string and the four C1 values.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.PdfFunctions;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents a Pantone color.
    /// </summary>
    public partial class PdfPantoneColor : PdfSeparationColor
    {
        /// <summary>
        /// PANTONE 802 C.
        /// </summary>
        public static PdfPantoneColor PANTONE802
        {
            // The getter runs on every access, so callers that draw many times with this color can
            // hold the returned instance rather than rebuilding all three objects on each read.
            get
            {
                // A new function is created here rather than stored in a static field, so changing
                // C1 on one returned color's tint transform cannot change colors handed out
                // earlier or later.
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                // C1 has four entries, so under the PDF exponential function definition the tint
                // transform yields four output components, and at tint 1.0 the output equals C1.
                // Values with the f suffix are float literals widened to double, so 0.35f is
                // stored as about 0.3499999940, while plain literals such as 0.25 keep their exact
                // double value.
                pdfExpo.C1 = new double[] { 0.35f, 0, 0.6f, 0 };

                // The colorant string becomes the separation's name in the color space. Different
                // spelling or spacing gives a different separation, so it must match the shade the
                // property stands for, even though the property name drops the spaces.
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 802 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 803 C.
        /// </summary>
        public static PdfPantoneColor PANTONE803
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                // Zero entries are allowed, and here three of the four outputs at tint 1.0 are
                // zero.
                pdfExpo.C1 = new double[] { 0, 0, 0.7f, 0 };

                // The colorant name and the property name differ only in spacing, so renaming one
                // without the other leaves them describing different shades.
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 803 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 804 C.
        /// </summary>
        public static PdfPantoneColor PANTONE804
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                // Only the second and third outputs are non-zero at tint 1.0.
                pdfExpo.C1 = new double[] { 0, 0.2f, 0.35f, 0 };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 804 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 805 C.
        /// </summary>
        public static PdfPantoneColor PANTONE805
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                // This array mixes a float literal (0.4f) with a double literal (0.25), so after
                // widening the two entries differ in exactness although both look like two-digit
                // decimals.
                pdfExpo.C1 = new double[] { 0, 0.4f, 0.25, 0 };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 805 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 806 C.
        /// </summary>
        public static PdfPantoneColor PANTONE806
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                // A single non-zero entry means that at tint 1.0 only the second output is
                // non-zero, at 0.5.
                pdfExpo.C1 = new double[] { 0, 0.5, 0, 0 };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 806 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 807 C.
        /// </summary>
        public static PdfPantoneColor PANTONE807
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                // Both 0.15f and 0.75 are non-zero; the first is widened from float and the second
                // is an exact double.
                pdfExpo.C1 = new double[] { 0.15f, 0.75, 0, 0 };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 807 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 808 C.
        /// </summary>
        public static PdfPantoneColor PANTONE808
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                // The first and third entries are non-zero; the two zero entries are still
                // required to keep four outputs, the same count as every other shade in this
                // class.
                pdfExpo.C1 = new double[] { 0.8f, 0, 0.4f, 0 };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 808 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 809 C.
        /// </summary>
        public static PdfPantoneColor PANTONE809
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                // The third entry is 1, the largest value in any of these arrays; it is an int
                // literal converted to the double 1.0 exactly.
                pdfExpo.C1 = new double[] { 0.1f, 0, 1, 0 };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 809 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 810 C.
        /// </summary>
        public static PdfPantoneColor PANTONE810
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                pdfExpo.C1 = new double[] { 0, 0.1f, 0.35f, 0 };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 810 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 811 C.
        /// </summary>
        public static PdfPantoneColor PANTONE811
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                // Two equal entries of 0.25, both plain double literals, so both are stored
                // exactly.
                pdfExpo.C1 = new double[] { 0, 0.25, 0.25, 0 };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 811 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 812 C.
        /// </summary>
        public static PdfPantoneColor PANTONE812
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                pdfExpo.C1 = new double[] { 0, 0.5, 0.15f, 0 };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 812 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 813 C.
        /// </summary>
        public static PdfPantoneColor PANTONE813
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                // This has the same shape as the PANTONE806 array but with 0.7f in place of 0.5 in
                // the second position.
                pdfExpo.C1 = new double[] { 0, 0.7f, 0, 0 };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 813 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 814 C.
        /// </summary>
        public static PdfPantoneColor PANTONE814
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                pdfExpo.C1 = new double[] { 0.55f, 0.6f, 0, 0 };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 814 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 871 C.
        /// </summary>
        public static PdfPantoneColor PANTONE871
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                // From this shade onward the fourth entry can be non-zero; here it is 0.25, so all
                // four outputs at tint 1.0 are non-zero except where a zero is listed.
                pdfExpo.C1 = new double[] { 0.2f, 0.25, 0.6f, 0.25 };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 871 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 872 C.
        /// </summary>
        public static PdfPantoneColor PANTONE872
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                pdfExpo.C1 = new double[] { 0.2f, 0.3f, 0.7f, 0.15f };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 872 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 873 C.
        /// </summary>
        public static PdfPantoneColor PANTONE873
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                // All four entries are float literals, so each one is widened from float to
                // double.
                pdfExpo.C1 = new double[] { 0.3f, 0.3f, 0.6f, 0.1f };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 873 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 874 C.
        /// </summary>
        public static PdfPantoneColor PANTONE874
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                pdfExpo.C1 = new double[] { 0, 0.2f, 0.5, 0.3f };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 874 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 875 C.
        /// </summary>
        public static PdfPantoneColor PANTONE875
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                pdfExpo.C1 = new double[] { 0.3f, 0.4f, 0.7f, 0 };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 875 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 876 C.
        /// </summary>
        public static PdfPantoneColor PANTONE876
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                pdfExpo.C1 = new double[] { 0.3f, 0.5, 0.85f, 0 };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 876 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 877 C.
        /// </summary>
        public static PdfPantoneColor PANTONE877
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                // Only the fourth entry is non-zero, at 0.4f; the first three outputs are zero at
                // tint 1.0.
                pdfExpo.C1 = new double[] { 0, 0, 0, 0.4f };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 877 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 8003 C.
        /// </summary>
        public static PdfPantoneColor PANTONE8003
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                // The four-digit colorant names that follow use the same pattern as the
                // three-digit ones; only the name and the C1 values change.
                pdfExpo.C1 = new double[] { 0.3f, 0.25, 0.4f, 0.2f };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 8003 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 8021 C.
        /// </summary>
        public static PdfPantoneColor PANTONE8021
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                // The first entry is zero and the rest are non-zero, with 0.25 as an exact double
                // next to the float-widened 0.2f and 0.3f.
                pdfExpo.C1 = new double[] { 0, 0.2f, 0.3f, 0.25 };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 8021 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 8062 C.
        /// </summary>
        public static PdfPantoneColor PANTONE8062
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                pdfExpo.C1 = new double[] { 0.05f, 0.35f, 0.15f, 0.25 };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 8062 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 8100 C.
        /// </summary>
        public static PdfPantoneColor PANTONE8100
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                // Every entry here is 0.2 or below, the smallest set of non-zero values in this
                // class.
                pdfExpo.C1 = new double[] { 0.1f, 0.15f, 0.05f, 0.2f };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 8100 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 8201 C.
        /// </summary>
        public static PdfPantoneColor PANTONE8201
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                // Only the first and fourth entries are non-zero, both 0.25 and stored exactly.
                pdfExpo.C1 = new double[] { 0.25, 0, 0, 0.25 };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 8201 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 8281 C.
        /// </summary>
        public static PdfPantoneColor PANTONE8281
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                pdfExpo.C1 = new double[] { 0.35f, 0, 0.2f, 0.25 };

                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 8281 C", TintTransform = pdfExpo });
            }
        }

        /// <summary>
        /// PANTONE 8321 C.
        /// </summary>
        public static PdfPantoneColor PANTONE8321
        {
            get
            {
                PdfExponentialFunction pdfExpo = new PdfExponentialFunction(true);
                // This has the same shape as the PANTONE8281 array but with 0.2f first and 0.3f
                // third.
                pdfExpo.C1 = new double[] { 0.2f, 0, 0.3f, 0.25 };

                // This is the last getter and follows the same construction as the others: a new
                // function, a new separation space with this colorant name, and a new color.
                return new PdfPantoneColor(new PdfSeparationColorSpace() { Colorant = "PANTONE 8321 C", TintTransform = pdfExpo });
            }
        }
    }
}
