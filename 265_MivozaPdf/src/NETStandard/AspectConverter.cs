/*
 * A formatted text block that carries one extra character beside its text; copying or cutting the
 * block keeps that character.
 */
using Mivoza.Pdf.Graphics.FormattedContent;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
    internal class AspectConverter : PdfFormattedTextBlock
    {
        private char character;

        #region Constructors

        internal AspectConverter() : base("")
        {
        }

        internal AspectConverter(string text) : base(text)
        {
        }

        internal AspectConverter(string text, PdfFont font) : base(text, font)
        {
        }

        /// <summary>
        /// Copies the base block, then the extra character.
        /// </summary>
        internal AspectConverter(AspectConverter source) : base(source)
        {
            character = source.character;
        }

        internal char Character
        {
            get => character;
            set => character = value;
        }

        #endregion

        internal override PdfFormattedTextBlock CloneRange(int startIndex, int length)
        {
            AspectConverter result = new AspectConverter(this);
            // Substring throws ArgumentOutOfRangeException if the range lies outside Text; for
            // Text "abcdef", CloneRange(2, 3) gives "cde" with the same Character.
            result.Text = Text.Substring(startIndex, length);

            return result;
        }
    }
}
