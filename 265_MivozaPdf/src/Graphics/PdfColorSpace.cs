using System;
using System.Linq;
using Mivoza.Pdf.Core.Cos;
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents a color space, which defines how color data is represented for the purposes of device-independent rendering.
    /// </summary>
    /// <remarks>
    /// <para>CMYK, RGB and grayscale color model specify two different color space: DeviceCMYK, DeviceRGB, DeviceGray. 
    /// CIEBasedLAB0, CIEBasedABC, CIEBasedAGB are other device-independent color specification methods.</para>
    /// <para>Indexed color space uses a color table, specified as an array of m 8-bit integers packed together in a hexadecimal string, 
    /// where m is the number of color components in the underlying color space.</para>
    /// <para>Indexed color space uses a color table of arbitrary colors, giving a powerful and efficient method of representing 
    /// color images with a limited number of colors</para>
    /// </remarks>
    public partial class PdfColorSpace
    {
        #region Fields
        /// <summary>
        /// Buffer for converting from the native color space to RGB 
        /// </summary>
        protected byte[] workBuffer;
        /// <summary>
        /// Operator for setting the stroking color 
        /// </summary>
        protected string strokeOperator;
        /// <summary>
        /// Operator for setting the non-stroking color 
        /// </summary>
        protected string fillOperator;
        PdfCosObject m_cosColorSpace;

        #endregion
        #region Values
        /// <summary>
        /// Unique color space name 
        /// </summary>
        protected string name;
        /// <summary>
        /// Color space type 
        /// </summary>
        protected PdfColorSpaceType type;

        #endregion

        #region Constructors

        internal PdfColorSpace(PdfCosObject cosColorSpace)
        {
            this.m_cosColorSpace = cosColorSpace;
            type = PdfColorSpaceType.Unknown;
            // A unique random resource name per instance. Device spaces override Name with
            // fixed names.
            this.name = "/CS_" + Guid.NewGuid().ToString("N").ToUpper();
            // Default operators for setting a color in a general color space, stroke first and
            // fill second.
            this.strokeOperator = "SC";
            this.fillOperator = "sc";
            // Eight bytes is more than the three RGB bytes that ConvertToRgbColor reads.
            this.workBuffer = new byte[8];
        }

        #endregion
        #region Properties
        internal string StrokeOperator
        {
            get
            {
                return strokeOperator;
            }
        }

        internal string FillOperator
        {
            get
            {
                return fillOperator;
            }
        }

        internal PdfCosObject CosColorSpace
        {
            get
            {
                return m_cosColorSpace;
            }
            set
            {
                m_cosColorSpace = value;
            }
        }

        /// <summary>
        /// Gets the value of the color space in array.
        /// </summary>
        public PdfCosObject CosObject
        {
            get
            {
                return m_cosColorSpace;
            }
        }

        internal virtual string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Gets type of the color space.
        /// </summary>
        public PdfColorSpaceType Type
        {
            get
            {
                return type;
            }
        }

        /// <summary>
        /// Gets number of components in the color space.
        /// </summary>
        public virtual int ColorComponentCount
        {
            get
            {
                return 1;
            }
        }

        internal virtual PdfColorSpaceType NavigateWindow
        {
            get
            {
                return PdfColorSpaceType.Gray;
            }
        }

        #endregion
        /// <summary>
        /// Converts from index 0, then reads the first three bytes of the shared work buffer.
        /// </summary>
        internal virtual PdfRgbColor ConvertToRgbColor(double[] addressPosition)
        {
            ConvertToRgb(addressPosition, 0, workBuffer, 0);
            return new PdfRgbColor(workBuffer[0], workBuffer[1], workBuffer[2]);
        }
        /// <summary>
        /// Converts the color from this color space to RGB color space. 
        /// </summary>
        /// <param name="color">Input array of the color values.</param>
        /// <param name="colorOffset">The input offset.</param>
        /// <param name="rgb">Output array of the color values.</param>
        /// <param name="rgbOffset">The output offset.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {
        }

        internal virtual void UncheckTreeNode(double[] color, int colorOffset, double[] deviceColor, int deviceColorOffset)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void Init()
        {
        }

        internal virtual PdfColor CreateColor(double[] components)
        {
            return null;
        }

        /// <summary>
        /// Returns null for an unrecognized name, for an empty array, or for an object that is
        /// neither a name nor an array.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static PdfColorSpace CreateFromCosColorSpace(PdfCosObject cosColorSpace)
        {
            PdfColorSpace colorSpace = null;

            var cosName = cosColorSpace as PdfCosName;

            if (cosName != null)
            {
                // Accepts both the full names and the abbreviated forms.
                if (cosName.Value == "/DeviceRGB" || cosName.Value == "/RGB")
                {
                    colorSpace = new PdfRgbColorSpace();
                }
                else if (cosName.Value == "/DeviceCMYK" || cosName.Value == "/CMYK")
                {
                    colorSpace = new PdfCmykColorSpace();
                }
                else if (cosName.Value == "/DeviceGray" || cosName.Value == "/G")
                {
                    colorSpace = new PdfGrayColorSpace();
                }
                else if (cosName.Value == "/Pattern")
                {
                    // A bare /Pattern name has no underlying space, so the pattern is left null.
                    colorSpace = new PdfPatternColorSpace((PdfPattern)null);
                }
            }
            else
            {
                var cosArray = cosColorSpace as PdfCosArray;
                if (cosArray != null)
                {
                    if (cosArray.Length > 0)
                    {
                        string colorSpaceName = cosArray.GetElementAsString(0);

                        // Array form: element 0 names the family, and the whole array is passed to
                        // the spaces that read parameters from it.
                        if (colorSpaceName == "/DeviceRGB")
                        {
                            colorSpace = new PdfRgbColorSpace();
                        }
                        else if (colorSpaceName == "/DeviceCMYK")
                        {
                            colorSpace = new PdfCmykColorSpace();
                        }
                        else if (colorSpaceName == "/DeviceGray")
                        {
                            colorSpace = new PdfGrayColorSpace();
                        }
                        else if (colorSpaceName == "/ICCBased")
                        {
                            colorSpace = new PdfIccColorSpace(cosArray);
                        }
                        else if (colorSpaceName == "/Indexed" || colorSpaceName == "/I")
                        {
                            colorSpace = new PdfIndexedColorSpace(cosArray);
                        }
                        else if (colorSpaceName == "/Separation")
                        {
                            colorSpace = new PdfSeparationColorSpace(cosArray);
                        }
                        else if (colorSpaceName == "/Lab")
                        {
                            colorSpace = new PdfLabColorSpace(cosArray);
                        }
                        else if (colorSpaceName == "/CalGray")
                        {
                            colorSpace = new PdfCalGrayColorSpace(cosArray);
                        }
                        else if (colorSpaceName == "/CalRGB")
                        {
                            colorSpace = new PdfCalRgbColorSpace(cosArray);
                        }
                        else if (colorSpaceName == "/DeviceN")
                        {
                            colorSpace = new PdfDeviceNColorSpace(cosArray);
                        }
                        else if (colorSpaceName == "/Pattern")
                        {
                            colorSpace = new PdfPatternColorSpace(cosArray);
                        }
                        else
                        {
                            // Unknown families still get a generic space of type Unknown, with one
                            // component and no conversion.
                            colorSpace = new PdfColorSpace(cosArray);
                        }

                    }
                }
            }

            return colorSpace;
        }
    }
}
