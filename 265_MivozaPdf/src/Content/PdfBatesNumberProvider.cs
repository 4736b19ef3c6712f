using System.Globalization;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents a class for generating Bates numbers.
    /// </summary>
    public partial class PdfBatesNumberProvider
    {
        /// <summary>
        /// Padding width for the numeric part; a value of zero or less leaves the number unpadded,
        /// and numbers longer than this are never truncated.
        /// </summary>
        private int startNumber;
        private int numberOfDigits;
        private string prefix;
        private string suffix;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBatesNumberProvider"/> class.
        /// </summary>
        public PdfBatesNumberProvider()
        {
            this.startNumber = 1;
            this.numberOfDigits = 6;
            this.prefix = "";
            this.suffix = "";
        }

        /// <summary>
        /// Gets or sets the start number used for generating Bates numbers.
        /// </summary>
        public int StartNumber
        {
            get
            {
                return this.startNumber;
            }
            set
            {
                this.startNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets the total number of digits of the Bates number to be generated.
        /// </summary>
        public int NumberOfDigits
        {
            get
            {
                return this.numberOfDigits;
            }
            set
            {
                this.numberOfDigits = value;
            }
        }

        /// <summary>
        /// Gets or sets the text to be added before the numeric part of the Bates number.
        /// </summary>
        public string Prefix
        {
            get
            {
                return this.prefix;
            }
            set
            {
                this.prefix = value ?? "";
            }
        }

        /// <summary>
        /// Gets or sets the text to be added after the numeric part of the Bates number.
        /// </summary>
        public string Suffix
        {
            get
            {
                return this.suffix;
            }
            set
            {
                this.suffix = value ?? "";
            }
        }

        /// <summary>
        /// Prefix and suffix are inserted without XML escaping, so quotes or angle brackets in them
        /// end up verbatim in the output.
        /// </summary>
        internal string ToXmlString()
        {
            return string.Format(CultureInfo.InvariantCulture, "<Bates start=\"{0}\" ndigits=\"{1}\" prefix=\"{2}\" suffix=\"{3}\"/>", this.startNumber, this.numberOfDigits, this.prefix, this.suffix);
        }

        /// <summary>
        /// The page number is added to StartNumber, so with the defaults, page 0 gives "000001" and
        /// page 41 gives "000042".
        /// </summary>
        internal string FormatForPageNumber(int pageNumber)
        {
            // PadLeft only widens the string: start 1, 6 digits and page 1234567 give "1234568",
            // and a negative sum keeps its sign in front of the zeros, as in "0000-5".
            string batesNumber = string.Format(CultureInfo.InvariantCulture, "{0}", this.startNumber + pageNumber).PadLeft(this.numberOfDigits, '0');
            return this.prefix + batesNumber + this.suffix;
        }
    }
}
