using System;
using System.Collections.Generic;
namespace Mivoza.Pdf.Graphics.FormattedContent
{
    /// <summary>
    /// A run of styled text that may carry superscript and subscript runs; it can be split into
    /// words and merged with a neighbour that has identical styling.
    /// </summary>
    public partial class PdfFormattedTextBlock : PdfFormattedBlock
    {
        private double currentX;
        #region Variables

        /// <summary>
        /// Text.
        /// </summary>
        protected string text;

        /// <summary>
        /// Stores text font.
        /// </summary>
        private PdfFont font;

        /// <summary>
        /// Stores text color.
        /// </summary>
        private PdfBrush textColor;

        /// <summary>
        /// Stores text background color.
        /// </summary>
        private PdfBrush backgroundColor;

        /// <summary>
        /// Stores text base line offset.
        /// </summary>
        private double baselineOffset;

        /// <summary>
        /// Stores Super Script formatted text blocks.
        /// </summary>
        private List<PdfFormattedTextBlock> superscriptBlocks;

        /// <summary>
        /// Stores Sub Script formatted text blocks.
        /// </summary>
        private List<PdfFormattedTextBlock> subscriptBlocks;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates PdfFormattedTextBlock class instance.
        /// </summary>
        public PdfFormattedTextBlock()
            : this("")
        {
        }

        /// <summary>
        /// Creates PdfFormattedTextBlock class instance.
        /// </summary>
        /// <param name="text">The text.</param>
        public PdfFormattedTextBlock(string text)
        {
            // Text is never null after construction, so Length and IndexOfAny below need no null
            // check.
            this.text = text ?? "";

            // Default style is 10-point Helvetica in black; the two-argument constructor accepts
            // whatever font is passed, including null, which the size properties treat as zero.
            this.font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            this.textColor = new PdfBrush(PdfRgbColor.Black);

            this.superscriptBlocks = new List<PdfFormattedTextBlock>();
            this.subscriptBlocks = new List<PdfFormattedTextBlock>();
        }

        /// <summary>
        /// Creates PdfFormattedTextBlock class instance.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="font">The font</param>
        public PdfFormattedTextBlock(string text, PdfFont font)
        {
            this.text = text ?? "";
            this.font = font;
            this.textColor = new PdfBrush(PdfRgbColor.Black);

            this.superscriptBlocks = new List<PdfFormattedTextBlock>();
            this.subscriptBlocks = new List<PdfFormattedTextBlock>();
        }

        /// <summary>
        /// Copies text block.
        /// </summary>
        /// <param name="block">The text block.</param>
        internal PdfFormattedTextBlock(PdfFormattedTextBlock block)
        {
            // The copy shares the font, brushes, action and child blocks by reference, but gets
            // its own lists so adding or clearing children does not touch the source.
            this.text = block.Text;
            this.font = block.Font;
            this.textColor = block.TextColor;
            this.backgroundColor = block.BackgroundColor;
            this.baselineOffset = block.baselineOffset;
            this.action = block.Action;
            this.StructureElement = block.StructureElement;

            this.superscriptBlocks = new List<PdfFormattedTextBlock>();
            this.superscriptBlocks.AddRange(block.Superscript);

            this.subscriptBlocks = new List<PdfFormattedTextBlock>();
            this.subscriptBlocks.AddRange(block.Subscript);
        }
        #endregion

        #region Properties
        #region internal
        /// <summary>
        /// Gets line spacing of the block.
        /// </summary>
        internal override double LineSpacing
        {
            get
            {
                // A block built with a null font reports zero line spacing instead of failing.
                if (this.font == null)
                {
                    return 0;
                }

                return this.font.LineHeight;
            }
        }

        /// <summary>
        /// Gets height of the block.
        /// </summary>
        internal override double Height
        {
            get
            {
                if (this.font == null)
                {
                    return 0;
                }

                return this.font.CapHeight;
            }
        }

        /// <summary>
        /// Gets the width of the block.
        /// </summary>
        internal override double Width
        {
            get
            {
                double width = 0;

                if (this.font != null)
                {
                    if (this.text != null)
                    {
                        // Width is the font's measure of the text plus the wider of the two script
                        // runs, not their sum, since superscripts and subscripts sit over each
                        // other after the text.
                        width = this.font.GetTextWidth(this.text);
                    }
                }

                // For example, text 40 wide with superscripts totalling 6 and subscripts totalling
                // 9 gives 49.
                width += Math.Max(this.SuperscriptWidth, this.SubscriptWidth);

                return width;
            }
        }

        /// <summary>
        /// Gets the width of the Super Script string.
        /// </summary>
        internal double SuperscriptWidth
        {
            get
            {
                double width = 0;

                for (int i = 0; i < this.superscriptBlocks.Count; i++)
                {
                    width += this.superscriptBlocks[i].Width;
                }

                return width;
            }
        }

        /// <summary>
        /// Gets the maximum height of the Super Script string.
        /// </summary>
        internal double SortDrive
        {
            get
            {
                double height = 0;

                for (int i = 0; i < this.superscriptBlocks.Count; i++)
                {
                    height = Math.Max(this.superscriptBlocks[i].Height, height);
                }

                // Result is this block's height minus 0.65 of the tallest superscript; for a
                // height of 10 and a superscript of 6 that is 10 - 3.9 = 6.1. With no superscripts
                // it equals the block height.
                return this.Height - 0.65 * height;
            }
        }

        /// <summary>
        /// Gets the width of the Sub Script string.
        /// </summary>
        internal double SubscriptWidth
        {
            get
            {
                double width = 0;

                for (int i = 0; i < this.subscriptBlocks.Count; i++)
                {
                    width += this.subscriptBlocks[i].Width;
                }

                return width;
            }
        }

        /// <summary>
        /// Gets the maximum height of the Sub Script string.
        /// </summary>
        internal double OrderForm
        {
            get
            {
                double height = 0;

                for (int i = 0; i < this.subscriptBlocks.Count; i++)
                {
                    height = Math.Max(this.subscriptBlocks[i].Height, height);
                }

                // Negative offset of 0.30 of the tallest subscript; a subscript of 6 gives -1.8,
                // and no subscripts give 0.
                return -0.30 * height;
            }
        }

        /// <summary>
        /// Gets or sets current x position.
        /// </summary>
        internal override double CurrentX
        {
            get
            {
                return this.currentX;
            }
            set
            {
                this.currentX = value;
            }
        }

        /// <summary>
        /// Gets whether block contains spaces.
        /// </summary>
        internal override bool ContainsSpaces
        {
            get
            {
                // Only the plain space counts; tabs and newlines do not make this true.
                for (int i = 0; i < this.text.Length; i++)
                {
                    if (this.text[i] == ' ')
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        #endregion

        #region public
        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                // Null is stored as an empty string to keep the non-null rule for text.
                this.text = value ?? "";
            }
        }

        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        public PdfFont Font
        {
            get
            {
                return this.font;
            }
            set
            {
                if (value == null)
                {
                    // The setter refuses null, unlike the two-argument constructor.
                    throw new ArgumentNullException("Font");
                }

                this.font = value;
            }
        }

        /// <summary>
        /// Gets or sets the text color.
        /// </summary>
        public PdfBrush TextColor
        {
            get
            {
                return this.textColor;
            }
            set
            {
                this.textColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the text background.
        /// </summary>
        public PdfBrush BackgroundColor
        {
            get
            {
                return this.backgroundColor;
            }
            set
            {
                this.backgroundColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the text base line offset.
        /// </summary>
        public double BackgroundBaselineOffset
        {
            get
            {
                return this.baselineOffset;
            }
            set
            {
                this.baselineOffset = value;
            }
        }

        /// <summary>
        /// Gets the Super Script formatted text blocks.
        /// </summary>
        public List<PdfFormattedTextBlock> Superscript
        {
            get
            {
                return this.superscriptBlocks;
            }
        }

        /// <summary>
        /// Gets the Sub Script formatted text blocks.
        /// </summary>
        public List<PdfFormattedTextBlock> Subscript
        {
            get
            {
                return this.subscriptBlocks;
            }
        }
        #endregion
        #endregion

        #region Public methods

        /// <summary>
        /// Overrides the default method
        /// </summary>
        public override string ToString()
        {
            return this.text;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Clones the Text block string.
        /// </summary>
        /// <param name="start">The start position.</param>
        /// <param name="count">The count.</param>
        /// <returns>New text block.</returns>
        internal virtual PdfFormattedTextBlock CloneRange(int start, int count)
        {
            // Child scripts are cleared so a slice never repeats the superscripts or subscripts of
            // the whole block; the caller decides which piece receives them.
            PdfFormattedTextBlock result = new PdfFormattedTextBlock(this)
            {
                Text = Text.Substring(start, count)
            };
            result.Superscript.Clear();
            result.Subscript.Clear();

            return result;
        }

        /// <summary>
        /// Splits formatted text block strings while preserving formatting.
        /// </summary>
        internal List<PdfFormattedTextBlock> SplitWords()
        {
            // Splits into words, each keeping its trailing run of spaces, or ending at and
            // including one newline. For "ab  cd\nef" the pieces are "ab  ", "cd\n" and "ef".
            List<PdfFormattedTextBlock> textBlocks = new List<PdfFormattedTextBlock>();
            PdfFormattedTextBlock newTextBlock = null;

            int startPosition = 0;
            int endPosition = -1;

            // Carriage returns are dropped and tabs become spaces so only space and newline need
            // handling as delimiters.
            string copiedString = text.Replace("\r", ""); // remove carriage returns
            copiedString = copiedString.Replace("\t", " "); // convert tabs to spaces

            PdfFormattedTextBlock block = this.CloneRange(0, this.Text.Length); // copy this text block
            block.Text = copiedString;

            char[] delimiters = { ' ', '\n' }; // split on spaces or newline

            // The loop ends once endPosition is set equal to startPosition, which happens after
            // the last piece or when a piece is zero length.
            while (startPosition != endPosition)
            {
                endPosition = copiedString.IndexOfAny(delimiters, startPosition);

                if (endPosition == -1)
                {
                    newTextBlock = block.CloneRange(startPosition, copiedString.Length - startPosition);
                    endPosition = startPosition;
                }
                else
                {
                    // Spaces after the delimiter are absorbed so that runs of spaces stay attached
                    // to the preceding word.
                    while (endPosition < copiedString.Length && copiedString[endPosition] == ' ')
                    {
                        ++endPosition;
                    }

                    // Steps back onto the last space unless a newline follows, in which case the
                    // newline is kept inside this piece.
                    if (endPosition >= copiedString.Length || copiedString[endPosition] != '\n')
                    {
                        --endPosition;
                    }

                    newTextBlock = block.CloneRange(startPosition, endPosition - startPosition + 1);

                    startPosition = endPosition + 1;
                }

                // Empty pieces, such as from empty text, are not added.
                if (newTextBlock.Text.Length > 0)
                {
                    textBlocks.Add(newTextBlock);
                }
            }

            // All scripts go onto the final piece so they render after the whole text, as in the
            // unsplit block.
            if (textBlocks.Count > 0)
            {
                textBlocks[textBlocks.Count - 1].Superscript.AddRange(this.superscriptBlocks);
                textBlocks[textBlocks.Count - 1].Subscript.AddRange(this.subscriptBlocks);
            }

            return textBlocks;
        }

        /// <summary>
        /// Determines whether can link provided block.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>True if block can be linked.</returns>
        internal override bool CanMerge(PdfFormattedBlock block)
        {
            bool result = false;

            PdfFormattedTextBlock textBlock = block as PdfFormattedTextBlock;
            if (textBlock != null)
            {
                // Fonts, brushes and actions are compared by reference, and blocks with any script
                // children never merge, because scripts must stay at the end of their run.
                result = (this.font == textBlock.Font && this.textColor == textBlock.TextColor && this.backgroundColor == textBlock.BackgroundColor && this.action == textBlock.Action)
                    && this.superscriptBlocks.Count == 0 && this.subscriptBlocks.Count == 0 && textBlock.superscriptBlocks.Count == 0 && textBlock.subscriptBlocks.Count == 0;
            }

            // This block type is never merged, whatever the test above returned.
            if (block is Mivoza.Pdf.NETStandard.PackageLayout)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Links provided block.
        /// </summary>
        /// <param name="block">The block.</param>
        internal override void Merge(PdfFormattedBlock block)
        {
            PdfFormattedTextBlock textBlock = block as PdfFormattedTextBlock;
            if (textBlock != null)
            {
                // do not check for properties as they are validated within CanMerge method
                this.text += textBlock.Text;
                this.superscriptBlocks.AddRange(textBlock.superscriptBlocks);
                this.subscriptBlocks.AddRange(textBlock.subscriptBlocks);
            }
        }
        #endregion
    }
}
