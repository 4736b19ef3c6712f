using System;
using System.Collections.Generic;
using Mivoza.Pdf.Graphics.FormattedContent;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Stores definitions of single text block item.
    /// </summary>
    internal class DialogType : PdfFormattedBlock
    {
        /// <summary>
        /// Stores the formatted text blocks of the item.
        /// </summary>
        private List<PdfFormattedTextBlock> textBlocks;

        /// <summary>
        /// Creates DialogType class instance.
        /// </summary>
        internal DialogType()
        {
            this.textBlocks = new List<PdfFormattedTextBlock>();
        }

        /// <summary>
        /// Gets list of formated text blocks.
        /// </summary>
        internal List<PdfFormattedTextBlock> TextBlocks
        {
            get
            {
                return this.textBlocks;
            }
        }

        /// <summary>
        /// Concatenates all the nodes into a string.
        /// </summary>
        internal string ConnectPackage
        {
            get
            {
                string result = "";

                // A single block returns its text directly, avoiding a string concatenation.
                if (this.textBlocks.Count == 1)
                {
                    result = this.textBlocks[0].Text;
                }
                else
                {
                    for (int i = 0; i < this.textBlocks.Count; i++)
                    {
                        result += this.textBlocks[i].Text;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets all the formattel text blocks length.
        /// </summary>
        internal override double Width
        {
            get
            {
                double width = 0;

                for (int i = 0; i < this.textBlocks.Count; i++)
                {
                    width += this.textBlocks[i].Width;
                }

                return width;
            }
        }

        /// <summary>
        /// Resolves the text of the item.
        /// </summary>
        /// <returns>String value.</returns>
        public virtual string ResolveOptions()
        {
            return this.ConnectPackage;
        }
    }
}
