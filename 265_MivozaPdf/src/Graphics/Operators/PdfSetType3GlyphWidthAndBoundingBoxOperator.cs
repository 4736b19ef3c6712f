/*
 * Holds a Type 3 glyph's advance (wx, wy) and its bounding box, and writes all six values as
 * numbers before the operator keyword. Both constructors and all setters store values exactly as
 * given. Nothing checks that the lower-left corner lies below and to the left of the upper-right
 * one, so a box with llx 10 and urx 0 is written unchanged. The parameterless constructor leaves
 * every value at zero.
 */
using System.IO;

namespace Mivoza.Pdf.Graphics.Operators
{
    /// <exclude/>
    public class PdfSetType3GlyphWidthAndBoundingBoxOperator : PdfContentStreamOperator
    {
        /// <summary>
        /// Write emits wx, wy, llx, lly, urx, ury in this fixed order, which matches the positional
        /// operand order of the PDF d1 form.
        /// </summary>
        double wx;
        double wy;
        double llx;
        double lly;
        double urx;
        double ury;

        /// <exclude/>
        public PdfSetType3GlyphWidthAndBoundingBoxOperator() : base(PdfContentStreamOperatorType.SetType3GlyphWidthAndBoundingBox)
        {
        }

        /// <exclude/>
        public PdfSetType3GlyphWidthAndBoundingBoxOperator(double wx, double wy, double llx, double lly, double urx, double ury) : base(PdfContentStreamOperatorType.SetType3GlyphWidthAndBoundingBox)
        {
            this.wx = wx;
            this.wy = wy;
            this.llx = llx;
            this.lly = lly;
            this.urx = urx;
            this.ury = ury;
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

        /// <exclude/>
        public double LLX
        {
            get
            {
                return llx;
            }
            set
            {
                llx = value;
            }
        }

        /// <exclude/>
        public double LLY
        {
            get
            {
                return lly;
            }
            set
            {
                lly = value;
            }
        }

        /// <exclude/>
        public double URX
        {
            get
            {
                return urx;
            }
            set
            {
                urx = value;
            }
        }

        /// <exclude/>
        public double URY
        {
            get
            {
                return ury;
            }
            set
            {
                ury = value;
            }
        }

        internal override void Write(Stream stream)
        {
            // For example, (500, 0, 0, -10, 480, 700) is written as 500, 0, 0, -10, 480, 700 and
            // then the keyword; reordering the arguments here would misplace the box.
            NETStandard.BookmarkHelper.WriteNumbers(stream, wx, wy, llx, lly, urx, ury);
            base.Write(stream);
        }
    }
}
