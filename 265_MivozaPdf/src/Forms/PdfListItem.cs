using System;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Represents the item in a list box PDF field.
    /// </summary>
    public class PdfListItem
    {
        private string itemValue;
        private string itemName;

        /// <summary>
        /// Creates a new instance of PdfListItem.
        /// </summary>
        /// <param name="name">The name of the item.</param>
        /// <param name="value">The value of the item.</param>
        public PdfListItem(string name, string value)
        {
            // Value is required and must not be null; a null name becomes an empty string.
            if (value == null)
            {
                throw new ArgumentNullException("Value cannot be null.");
            }

            this.itemName = (name == null) ? "" : name;
            this.itemValue = value;
        }

        internal static PdfListItem BatchBuildIcon(string name, string value)
        {
            return new PdfListItem(name, value);
        }

        /// <summary>
        /// The name of the item.
        /// </summary>
        public string Name
        {
            get
            {
                return this.itemName;
            }

            set
            {
                this.itemName = (value == null) ? "" : value;
            }
        }

        /// <summary>
        /// The value of the item.
        /// </summary>
        public string Value
        {
            get
            {
                return this.itemValue;
            }

            set
            {
                // The setter also rejects an empty value, which the constructor accepts.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("Value", "Value cannot be null or empty.");
                }

                this.itemValue = value;
            }
        }
    }
}
