/*
 * Wraps a PDF shading dictionary and keeps its color space object in step with the dictionary's
 * /ColorSpace entry. New shadings start with an empty dictionary and an RGB color space, while
 * shadings read from a file take the dictionary as given. FromDictionary reads ShadingType to pick
 * which class wraps the dictionary. Subclasses can override ConvertToGray.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents the shading.
    /// </summary>
    public partial class PdfShading
    {
        private PdfCosDictionary shadingDictionary;
        private PdfColorSpace colorSpace;

        internal PdfShading()
        {
            shadingDictionary = new PdfCosDictionaryContainer();
            // Assigning through the property instead of the field also writes the RGB space's COS
            // object under /ColorSpace, so a new shading's dictionary always has one.
            ColorSpace = new PdfRgbColorSpace();
        }

        internal PdfShading(PdfCosDictionary cosDictionary)
        {
            shadingDictionary = cosDictionary;
            PdfCosObject cosColorSpace = cosDictionary[PdfNames.ColorSpace];
            // When the dictionary has no color space entry, colorSpace stays null, ColorSpace
            // returns null, and the dictionary is left unchanged.
            if (cosColorSpace != null)
            {
                colorSpace = PdfColorSpace.CreateFromCosColorSpace(cosColorSpace);
            }
        }

        internal PdfCosDictionary CosDictionary
        {
            get { return shadingDictionary; }
        }

        /// <summary>
        /// Gets or sets color space of the shading dictionary.
        /// </summary>
        public PdfColorSpace ColorSpace
        {
            get
            {
                return colorSpace;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("ColorSpace", "ColorSpace cannot be null.");
                }
                colorSpace = value;
                // The new value replaces any earlier /ColorSpace entry, so the field and the
                // dictionary stay in step.
                shadingDictionary["/ColorSpace"] = colorSpace.CosColorSpace;
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating whether to filter the shading function to prevent aliasing artifacts.
        /// </summary>
        public bool AntiAlias
        {
            get
            {
                return shadingDictionary.DisableComponent("/AntiAlias", false);
            }
            set
            {
                shadingDictionary[PdfNames.AntiAlias] = new PdfCosBoolean(value);
            }
        }

        internal static PdfShading FromDictionary(PdfCosDictionary cosDictionary)
        {
            PdfShading result = null;
            // A missing ShadingType yields 0, and the cast drops any fraction, so 2.7 becomes 2
            // and selects the axial case.
            switch ((int)cosDictionary.GetKeyValueAsNumber(PdfNames.ShadingType, 0))
            {
                case 1:
                    result = new PdfFunctionShading(cosDictionary);
                    break;
                case 2:
                    result = new PdfAxialShading(cosDictionary);
                    break;
                case 3:
                    result = new PdfRadialShading(cosDictionary);
                    break;
                // Any other type, including 0 from a missing entry, gets the base class, which
                // exposes only color space and anti-aliasing.
                default:
                    result = new PdfShading(cosDictionary);
                    break;
            }
            return result;
        }

        /// <summary>
        /// The base class does nothing here, and subclasses may override it.
        /// </summary>
        internal virtual void ConvertToGray()
        {
        }
    }
}
