/*
 * Holds two advance values, wx and wy, and writes them in that order ahead of the operator
 * keyword; the parameterless constructor leaves both at zero.
 */
using System.IO;

namespace Mivoza.Pdf.Graphics.Operators
{
    /// <exclude/>
    public class PdfSetType3GlyphWidthOperator : PdfContentStreamOperator
    {
        double wx;
        double wy;

        /// <exclude/>
        public PdfSetType3GlyphWidthOperator() : base(PdfContentStreamOperatorType.SetType3GlyphWidth)
        {
        }

        /// <exclude/>
        public PdfSetType3GlyphWidthOperator(double wx, double wy) : base(PdfContentStreamOperatorType.SetType3GlyphWidth)
        {
            this.wx = wx;
            this.wy = wy;
        }

        /// <exclude/>
        public double WX
        {
            get
            {
                return wx;
            }
            set
            {
                wx = value;
            }
        }

        /// <exclude/>
        public double WY
        {
            get
            {
                return wy;
            }
            set
            {
                wy = value;
            }
        }

        internal override void Write(Stream stream)
        {
            // Only the two advance numbers are written, with no bounding box, unlike the
            // six-operand glyph operator. For example, (500, 0) writes 500, then 0, then the
            // keyword.
            NETStandard.BookmarkHelper.WriteNumbers(stream, wx, wy);
            base.Write(stream);
        }
    }
}
