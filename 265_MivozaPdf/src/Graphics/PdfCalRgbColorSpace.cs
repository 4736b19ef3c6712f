/*
 * Models a CalRGB color space as a two-element COS array, a name followed by a parameter
 * dictionary, and converts its colors to sRGB. The WhitePoint, BlackPoint, Gamma and Matrix
 * properties read and write entries of that dictionary at index 1 directly, so every setter
 * changes the underlying COS object. ConvertToRgb and UncheckTreeNode run the same pipeline:
 * per-component gamma with 8-bit quantization, the 3x3 Matrix into X, Y, Z, the standard
 * XYZ-to-linear-sRGB matrix, the sRGB transfer curve, and a clamp to [0,1]. The first writes bytes
 * and the second writes doubles, and both reuse m_helperArray as scratch space.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents color space that that can be used to specify colors using the ISO 23270 CIE-based A,B,C 3-component 
    /// specification method modified as necessary to accommodate the additive red-green-blue reproduction process.
    /// </summary>
    public class PdfCalRgbColorSpace : PdfColorSpace
    {
        #region Fields

        /// <summary>
        /// Scratch buffer for the three gamma-adjusted components; only slots 0 to 2 are used, and
        /// every conversion call overwrites them.
        /// </summary>
        double[] m_helperArray;

        #endregion

        #region Constructors

        /// <summary>
        /// Wraps an existing CalRGB array as it is; the property accessors expect element 1 to be
        /// the parameter dictionary.
        /// </summary>
        internal PdfCalRgbColorSpace(PdfCosArray cosArray)
            : base(cosArray)
        {
            type = PdfColorSpaceType.CalRgb;
            m_helperArray = new double[32];
        }

        /// <summary>
        /// Initializes a new instance of the PdfCalRgbColorSpace class.
        /// </summary>
        public PdfCalRgbColorSpace()
            : base(new PdfCosArray())
        {
            // The name must go in first and the dictionary second, because every property indexes
            // CosArray[1] for the dictionary.
            this.CosArray.Add(PdfNames.CalRGB);
            PdfCosDictionary calRgbParamsDict = new PdfCosDictionary();
            this.CosArray.Add(calRgbParamsDict);

            double[] whitePoint = new double[3];
            whitePoint[0] = 0.9505;
            whitePoint[1] = 1;
            whitePoint[2] = 1.0890;
            // Set after the dictionary is added, since the WhitePoint setter writes into
            // CosArray[1]; a new space therefore always has a white point.
            this.WhitePoint = whitePoint;
            type = PdfColorSpaceType.CalRgb;
            m_helperArray = new double[32];
        }

        #endregion

        #region Properties

        internal PdfCosArray CosArray
        {
            get
            {
                // The as cast yields null if the COS object is not an array, and then every
                // property accessor fails.
                return this.CosColorSpace as PdfCosArray;
            }
        }

        /// <summary>
        /// Gets or sets white point of the CalRGB color space.
        /// </summary>
        public double[] WhitePoint
        {
            get
            {
                double[] whitePoint = null;
                // Reads the WhitePoint entry and converts it through UnregisterDirectory; a
                // missing or non-array entry gives null.
                PdfCosArray cosWhitePoint = ((this.CosArray[1] as PdfCosDictionary)[PdfNames.WhitePoint] as PdfCosArray);
                if (cosWhitePoint != null)
                {
                    whitePoint = cosWhitePoint.UnregisterDirectory();
                }
                return whitePoint;

            }

            set
            {
                // Unlike the other setters, null is rejected here, so a white point can be
                // replaced but never removed.
                if (value == null || value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException("WhitePoint", "WhitePoint array must have 3 elements.");
                }
                (this.CosArray[1] as PdfCosDictionary)[PdfNames.WhitePoint] = new PdfCosArray(value);
            }
        }

        /// <summary>
        /// Gets or sets black point of the CalRGB color space.
        /// </summary>
        public double[] BlackPoint
        {
            get
            {
                double[] blackPoint = null;
                PdfCosArray cosBlackPoint = ((this.CosArray[1] as PdfCosDictionary)[PdfNames.BlackPoint] as PdfCosArray);
                if (cosBlackPoint != null)
                {
                    blackPoint = cosBlackPoint.UnregisterDirectory();
                }
                return blackPoint;
            }

            set
            {
                // Null passes the length check and clears the entry below; a non-null array must
                // have exactly 3 values.
                if (value != null)
                {
                    if (value.Length != 3)
                    {
                        throw new ArgumentOutOfRangeException("BlackPoint", "BlackPoint array must have 3 elements.");
                    }
                }

                PdfCosDictionary calRgbParamsDict = (this.CosArray[1] as PdfCosDictionary);

                if (value != null)
                {
                    calRgbParamsDict[PdfNames.BlackPoint] = new PdfCosArray(value);
                }
                else
                {
                    // Assigns null to the BlackPoint entry, which is how an unset black point is
                    // stored.
                    calRgbParamsDict[PdfNames.BlackPoint] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets gamma of the CalRGB color space.
        /// </summary>
        public double[] Gamma
        {
            get
            {
                double[] gamma = null;
                PdfCosArray cosGamma = ((this.CosArray[1] as PdfCosDictionary)[PdfNames.Gamma] as PdfCosArray);
                if (cosGamma != null)
                {
                    gamma = cosGamma.UnregisterDirectory();
                }
                return gamma;
            }

            set
            {
                if (value != null)
                {
                    if (value.Length != 3)
                    {
                        throw new ArgumentOutOfRangeException("Gamma", "Gamma array must have 3 elements.");
                    }
                }

                PdfCosDictionary calRgbParamsDict = (this.CosArray[1] as PdfCosDictionary);

                if (value != null)
                {
                    calRgbParamsDict[PdfNames.Gamma] = new PdfCosArray(value);
                }
                else
                {
                    calRgbParamsDict[PdfNames.Gamma] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets matrix of the CalRGB color space.
        /// </summary>
        public double[] Matrix
        {
            get
            {
                double[] matrix = null;
                PdfCosArray cosMatrix = ((this.CosArray[1] as PdfCosDictionary)[PdfNames.Matrix] as PdfCosArray);
                if (cosMatrix != null)
                {
                    matrix = cosMatrix.UnregisterDirectory();
                }
                return matrix;
            }

            set
            {
                // Nine values, one column of three for each of the A, B and C components, as the
                // products in ConvertToRgb show.
                if (value != null && value.Length != 9)
                {
                    throw new ArgumentOutOfRangeException("Matrix", "Matrix array must have 9 elements.");
                }

                PdfCosDictionary calRgbParamsDict = (this.CosArray[1] as PdfCosDictionary);

                if (value != null)
                {
                    calRgbParamsDict[PdfNames.Matrix] = new PdfCosArray(value);
                }
                else
                {
                    calRgbParamsDict[PdfNames.Matrix] = null;
                }
            }
        }

        /// <summary>
        /// Gets a value that specifies number of color components in the color space.
        /// </summary>
        public override int ColorComponentCount
        {
            get
            {
                return 3;
            }
        }

        internal override PdfColorSpaceType NavigateWindow
        {
            get
            {
                return PdfColorSpaceType.Rgb;
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Converts the color from this color space to RGB color space. 
        /// </summary>
        /// <param name="color">Input array of the color values.</param>
        /// <param name="colorOffset">The input offset.</param>
        /// <param name="rgb">Output array of the color values.</param>
        /// <param name="rgbOffset">The output offset.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {
            // Without a Gamma entry, an exponent of 1 for every component leaves the values
            // unchanged apart from the rounding below.
            var gamma = this.Gamma;
            if (gamma == null)
            {
                gamma = new double[3] { 1.0, 1.0, 1.0 };
            }

            // Copies exactly three components starting at colorOffset into the scratch buffer, so
            // the input needs three values from that offset.
            Array.Copy(color, colorOffset, m_helperArray, 0, 3);

            for (int i = 0; i < 3; i++)
            {
                // Quantizes the component to an integer from 0 to 255 before the gamma is applied.
                m_helperArray[i] = (int)((255 * m_helperArray[i]) + 0.5);
                // The powered value is rounded to an integer again. For example, 0.5 with gamma
                // 2.2 gives 128, then 255 * (128/255)^2.2 + 0.5 = 56.47, which is truncated to 56.
                m_helperArray[i] = (int)((255 * Math.Pow((m_helperArray[i] / 255), gamma[i])) + 0.5);
                m_helperArray[i] = m_helperArray[i] / 255;
            }

            var matrix = this.Matrix;
            if (matrix == null)
            {
                // With no Matrix, the identity matrix passes A, B and C through unchanged as X, Y
                // and Z.
                matrix = new double[9] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
            }

            // Column-major use: matrix[0], matrix[3] and matrix[6] weight A, B and C for X, so
            // matrix[0..2] are the X, Y, Z contributions of A.
            double x = (matrix[0] * m_helperArray[0]) + (matrix[3] * m_helperArray[1]) + (matrix[6] * m_helperArray[2]);
            double y = (matrix[1] * m_helperArray[0]) + (matrix[4] * m_helperArray[1]) + (matrix[7] * m_helperArray[2]);
            double z = (matrix[2] * m_helperArray[0]) + (matrix[5] * m_helperArray[1]) + (matrix[8] * m_helperArray[2]);


            double[] srgb = new double[3];
            // Standard XYZ-to-linear-sRGB matrix; colors outside the gamut can come out negative
            // or above 1 here.
            srgb[0] = (x * 3.240479) - (y * 1.537150) - (z * 0.498535);
            srgb[1] = (-x * 0.969256) + (y * 1.875992) + (z * 0.041556);
            srgb[2] = (x * 0.055648) - (y * 0.204043) + (z * 1.057311);

            for (int i = 0; i < 3; i++)
            {
                // Values at or below 0.0031308 take the linear branch, so negative values never
                // reach Math.Pow and stay negative until the clamp.
                srgb[i] = (srgb[i] <= 0.0031308) ? (12.92 * srgb[i]) : (1.055 * Math.Pow(srgb[i], 1 / 2.4) - 0.055);
                // Clamps to [0,1] so that the byte conversion below stays within 0 to 255.
                srgb[i] = srgb[i] > 1 ? 1 : srgb[i] < 0 ? 0 : srgb[i];
            }

            // Adding 0.5 before the byte cast rounds to the nearest value; 1.0 gives 255.5, which
            // truncates to 255.
            rgb[rgbOffset] = (byte)((255 * srgb[0]) + 0.5);
            rgb[rgbOffset + 1] = (byte)((255 * srgb[1]) + 0.5);
            rgb[rgbOffset + 2] = (byte)((255 * srgb[2]) + 0.5);
        }

        internal override void UncheckTreeNode(double[] color, int colorOffset, double[] deviceColor, int deviceColorOffset)
        {
            // Same pipeline as ConvertToRgb, except that the result stays as doubles in [0,1]
            // without rounding to bytes.
            var gamma = this.Gamma;
            if (gamma == null)
            {
                gamma = new double[3] { 1.0, 1.0, 1.0 };
            }

            Array.Copy(color, colorOffset, this.m_helperArray, 0, 3);

            for (int i = 0; i < 3; i++)
            {
                m_helperArray[i] = (int)((255 * m_helperArray[i]) + 0.5);
                m_helperArray[i] = (int)((255 * Math.Pow((m_helperArray[i] / 255), gamma[i])) + 0.5);
                m_helperArray[i] = m_helperArray[i] / 255;
            }

            var matrix = this.Matrix;
            if (matrix == null)
            {
                matrix = new double[9] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
            }

            double x = (matrix[0] * m_helperArray[0]) + (matrix[3] * m_helperArray[1]) + (matrix[6] * m_helperArray[2]);
            double y = (matrix[1] * m_helperArray[0]) + (matrix[4] * m_helperArray[1]) + (matrix[7] * m_helperArray[2]);
            double z = (matrix[2] * m_helperArray[0]) + (matrix[5] * m_helperArray[1]) + (matrix[8] * m_helperArray[2]);

            // Writes linear sRGB straight into the output array, and the loop below encodes and
            // clamps it in place.
            deviceColor[deviceColorOffset] = (x * 3.240479) - (y * 1.537150) - (z * 0.498535);
            deviceColor[deviceColorOffset + 1] = (-x * 0.969256) + (y * 1.875992) + (z * 0.041556);
            deviceColor[deviceColorOffset + 2] = (x * 0.055648) - (y * 0.204043) + (z * 1.057311);

            for (int i = 0; i < 3; i++)
            {
                deviceColor[deviceColorOffset + i] = (deviceColor[deviceColorOffset + i] <= 0.0031308) ? (12.92 * deviceColor[deviceColorOffset + i]) : (1.055 * Math.Pow(deviceColor[deviceColorOffset + i], 1 / 2.4) - 0.055);
                deviceColor[deviceColorOffset + i] = deviceColor[deviceColorOffset + i] > 1 ? 1 : deviceColor[deviceColorOffset + i] < 0 ? 0 : deviceColor[deviceColorOffset + i];
            }
        }

        /// <summary>
        /// Expects at least three components and assigns them in order as red, green and blue on a
        /// color bound to this space.
        /// </summary>
        internal override PdfColor CreateColor(double[] components)
        {
            PdfCalRgbColor result = new PdfCalRgbColor(this);
            result.Red = components[0];
            result.Green = components[1];
            result.Blue = components[2];
            return result;
        }
        #endregion
    }
}
