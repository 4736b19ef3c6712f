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
        internal string ReduceEmulator { get; set; }

        /// <summary>
        /// Gets or sets the the full, human-readable name for the font, including any
        /// modifiers, such as “Bold”, “Oblique” or “Italic”.
        /// </summary>
        internal string ConnectConfig { get; set; }

        /// <summary>
        /// Gets or sets the family name for the font, used to group it with related fonts.
        /// </summary>
        internal string DisconnectAction { get; set; }

        /// <summary>
        /// Gets or sets the font weight.
        /// </summary>
        internal string InsertDevice { get; set; }

        /// <summary>
        ///  Gets or sets the italic angle which specifies the angle a glyph rotates when
        /// the same glyph has been moved one space right according to the writing
        /// direction. This is expressed as degrees counter-clockwise from vertical, so a
        /// font that slopes to the right would have a negative italic angle. This is
        /// assumed to be constant across the font.
        /// </summary>
        internal double SearchControl { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether font is mono spaced.
        /// </summary>
        internal bool OpenRegistry { get; set; }

        /// <summary>
        /// Gets or sets the character set.
        /// </summary>
        internal string IncreaseConnection { get; set; }

        /// <summary>
        /// Gets or sets the font bound x_min, y_min, x_max, and y_max box.
        /// </summary>
        internal double[] OpenDirectory { get; set; }

        /// <summary>
        /// Gets or sets the position for underline. Specifies recommended height for underlining.
        /// </summary>
        internal double SearchFile { get; set; }

        /// <summary>
        /// Gets or sets the thickness for underline.
        /// </summary>
        internal double UncheckStore { get; set; }

        /// <summary>
        /// Gets or sets the encoding scheme.
        /// </summary>
        internal string SortControl { get; set; }

        /// <summary>
        /// Gets or sets the height of capital letters for the font.
        /// </summary>
        internal double FormatDrive { get; set; }

        /// <summary>
        /// Gets or sets the height of small letter x for the font.
        /// </summary>
        internal double BuildView { get; set; }

        /// <summary>
        /// Gets or sets the ascender of the font.
        /// </summary>
        internal double AddSymbol { get; set; }

        /// <summary>
        /// Gets or sets the descender of the font. The value is negative.
        /// </summary>
        internal double ClearMenu { get; set; }

        /// <summary>
        ///  Gets or sets the dominant width of horizontal stems.
        /// </summary>
        internal double InsertMemory { get; set; }

        /// <summary>
        ///  Gets or sets the dominant width of vertical stems.
        /// </summary>
        internal double CheckNetwork { get; set; }

        /// <summary>
        ///  Gets or sets the dictionary which contains width for each character.
        /// </summary>
        internal System.Collections.Generic.Dictionary<int, double> CloneDeployment
        {
            get
            {
                return this.characterWidths;
            }
        }

        /// <summary>
        /// Gets font descriptor flag bits computed from the font metrics.
        /// </summary>
        internal int ViewBookmark
        {
            get
            {
                int flagBits = 0;
                if (this.OpenRegistry)
                {
                    flagBits |= 1;
                }

                if ((this.SortControl == "AdobeStandardEncoding") || (this.SortControl == "StandardEncoding"))
                {
                    flagBits |= 1 << 5;
                }
                else
                {
                    flagBits |= 1 << 2;
                }

                if (this.SearchControl < 0)
                {
                    flagBits |= 1 << 6;
                }

                if ((this.ReduceEmulator.IndexOf("Caps") >= 0) || this.ReduceEmulator.EndsWith("SC"))
                {
                    flagBits |= 1 << 17;
                }

                if (this.InsertDevice == "Bold")
                {
                    flagBits |= 1 << 18;
                }

                return flagBits;
            }
        }

        /// <summary>
        /// Gets or sets width of the space character.
        /// </summary>
        internal double QuoteDialog { get; set; }

        /// <summary>
        /// Gets or sets maximum width.
        /// </summary>
        internal double UnregisterOutline { get; set; }

        /// <summary>
        ///  Gets or sets the minimum glyph code.
        /// </summary>
        internal int DeployMenu { get; set; }

        /// <summary>
        ///  Gets or sets the maximum glyph code.
        /// </summary>
        internal int PublishView { get; set; }
        #endregion

        #region Non-public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveHelper"/> class.
        /// </summary>
        internal DriveHelper()
        {
            this.ReduceEmulator = string.Empty;
            this.ConnectConfig = string.Empty;
            this.DisconnectAction = string.Empty;
            this.InsertDevice = string.Empty;
            this.SearchControl = 0;
            this.OpenRegistry = false;
            this.IncreaseConnection = string.Empty;
            this.OpenDirectory = new double[] { -50, -200, 1000, 900 };
            this.SearchFile = -100;
            this.UncheckStore = 50;
            this.SortControl = "FontSpecific";
            this.FormatDrive = 700;
            this.BuildView = 480;
            this.AddSymbol = 800;
            this.ClearMenu = -200;
            this.InsertMemory = 0;
            this.CheckNetwork = 80;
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
