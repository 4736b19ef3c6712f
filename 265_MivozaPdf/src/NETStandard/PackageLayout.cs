/*
 * Extends the formatted text block with one extra char value, which both the copy constructor and
 * range clones carry over.
 */
using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;

namespace Mivoza.Pdf.NETStandard
{
    internal class PackageLayout : PdfFormattedTextBlock
    {
        private Char character;

        internal PackageLayout()
            : base("")
        {
        }

        internal PackageLayout(string text)
            : base(text)
        {
        }

        internal PackageLayout(string text, PdfFont font)
            : base(text, font)
        {
        }

        internal PackageLayout(PackageLayout source)
            : base(source)
        {
            // The char field belongs to this subclass, so the copy sets it here next to the base
            // copy.
            this.character = source.character;
        }

        internal char OrderTemplate
        {
            get { return character; }
            set { character = value; }
        }

        internal override PdfFormattedTextBlock CloneRange(int startIndex, int length)
        {
            // Copies this block with its char, then keeps only the slice: text "abc", start 1,
            // length 2 gives "bc"; Substring throws if the range runs past the end.
            return new PackageLayout(this) { Text = Text.Substring(startIndex, length) };
        }
    }
}
