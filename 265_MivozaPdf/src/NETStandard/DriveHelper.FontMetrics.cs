using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>Represents font metrics.</summary>
    internal class DriveHelper
    {
        #region Public Methods

        /// <summary>
        /// Gets or sets the name by which the Font Metrics package refers to the font.
        /// </summary>
        internal string FontName { get; set; }

        /// <summary>
        /// Gets or sets the the full, human-readable name for the font, including any
        /// modifiers, such as “Bold”, “Oblique” or “Italic”.
        /// </summary>
        internal string FullName { get; set; }

        /// <summary>
        /// Gets or sets the family name for the font, used to group it with related fonts.
        /// </summary>
        internal string FamilyName { get; set; }

        /// <summary>
        /// Gets or sets the font weight.
        /// </summary>
        internal string Weight { get; set; }

        /// <summary>
        ///  Gets or sets the italic angle which specifies the angle a glyph rotates when
        /// the same glyph has been moved one space right according to the writing
        /// direction. This is expressed as degrees counter-clockwise from vertical, so a
        /// font that slopes to the right would have a negative italic angle. This is
        /// assumed to be constant across the font.
        /// </summary>
        internal double ItalicAngle { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether font is mono spaced.
        /// </summary>
        internal bool IsFixedPitch { get; set; }

        /// <summary>
        /// Gets or sets the character set.
        /// </summary>
        internal string CharacterSet { get; set; }

        /// <summary>
        /// Gets or sets the font bound x_min, y_min, x_max, and y_max box.
        /// </summary>
        internal double[] FontBBox { get; set; }

        /// <summary>
        /// Gets or sets the position for underline. Specifies recommended height for underlining.
        /// </summary>
        internal double UnderlinePosition { get; set; }

        /// <summary>
        /// Gets or sets the thickness for underline.
        /// </summary>
        internal double UnderlineThickness { get; set; }

        /// <summary>
        /// Gets or sets the encoding scheme.
        /// </summary>
        internal string EncodingScheme { get; set; }

        /// <summary>
        /// Gets or sets the height of capital letters for the font.
        /// </summary>
        internal double CapHeight { get; set; }

        /// <summary>
        /// Gets or sets the height of small letter x for the font.
        /// </summary>
        internal double XHeight { get; set; }

        /// <summary>
        /// Gets or sets the ascender of the font.
        /// </summary>
        internal double Ascender { get; set; }

        /// <summary>
        /// Gets or sets the descender of the font. The value is negative.
        /// </summary>
        internal double Descender { get; set; }

        /// <summary>
        ///  Gets or sets the dominant width of horizontal stems.
        /// </summary>
        internal double StdHW { get; set; }

        /// <summary>
        ///  Gets or sets the dominant width of vertical stems.
        /// </summary>
        internal double StdVW { get; set; }

        /// <summary>
        ///  Gets or sets the dictionary which contains width for each character.
        /// </summary>
        internal System.Collections.Generic.Dictionary<int, double> CharWidths
        {
            get
            {
                return this.characterWidths;
            }
        }

        /// <summary>
        /// Gets font descriptor flag bits computed from the font metrics.
        /// </summary>
        internal int FontDescriptorFlags
        {
            get
            {
                int flagBits = 0;
                if (this.IsFixedPitch)
                {
                    flagBits |= 1;
                }

                if ((this.EncodingScheme == "AdobeStandardEncoding") || (this.EncodingScheme == "StandardEncoding"))
                {
                    flagBits |= 1 << 5;
                }
                else
                {
                    flagBits |= 1 << 2;
                }

                if (this.ItalicAngle < 0)
                {
                    flagBits |= 1 << 6;
                }

                if ((this.FontName.IndexOf("Caps") >= 0) || this.FontName.EndsWith("SC"))
                {
                    flagBits |= 1 << 17;
                }

                if (this.Weight == "Bold")
                {
                    flagBits |= 1 << 18;
                }

                return flagBits;
            }
        }

        /// <summary>
        /// Gets or sets width of the space character.
        /// </summary>
        internal double SpaceWidth { get; set; }

        /// <summary>
        /// Gets or sets maximum width.
        /// </summary>
        internal double MaxWidth { get; set; }

        /// <summary>
        ///  Gets or sets the minimum glyph code.
        /// </summary>
        internal int MinCode { get; set; }

        /// <summary>
        ///  Gets or sets the maximum glyph code.
        /// </summary>
        internal int MaxCode { get; set; }
        #endregion

        #region Non-public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveHelper"/> class.
        /// </summary>
        internal DriveHelper()
        {
            this.FontName = string.Empty;
            this.FullName = string.Empty;
            this.FamilyName = string.Empty;
            this.Weight = string.Empty;
            this.ItalicAngle = 0;
            this.IsFixedPitch = false;
            this.CharacterSet = string.Empty;
            this.FontBBox = new double[] { -50, -200, 1000, 900 };
            this.UnderlinePosition = -100;
            this.UnderlineThickness = 50;
            this.EncodingScheme = "FontSpecific";
            this.CapHeight = 700;
            this.XHeight = 480;
            this.Ascender = 800;
            this.Descender = -200;
            this.StdHW = 0;
            this.StdVW = 80;
            this.characterWidths = new System.Collections.Generic.Dictionary<int, double>();
        }
        #endregion

        #region Private Global Variables

        /// <summary>
        /// Character widths by character code.
        /// </summary>
        private Dictionary<int, double> characterWidths;
        #endregion
    }
}
