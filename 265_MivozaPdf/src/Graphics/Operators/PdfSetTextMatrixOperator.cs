/*
 * Holds the six operands of a text-matrix operator and writes them as numbers ahead of the
 * operator keyword. The parameterless constructor leaves all six at zero, which is a degenerate
 * matrix, so a caller who uses it must set M11 through DY before Write. The six-argument
 * constructor and every setter store values unchanged, with no validation.
 */
using System.IO;

namespace Mivoza.Pdf.Graphics.Operators
{
    /// <exclude/>
    public class PdfSetTextMatrixOperator : PdfContentStreamOperator
    {
        /// <summary>
        /// Write emits these fields in declaration order, m11, m12, m21, m22, dx, dy, which is the
        /// positional a b c d e f order of a PDF text matrix.
        /// </summary>
        double m11;
        double m12;
        double m21;
        double m22;
        double dx;
        double dy;

        /// <exclude/>
        public PdfSetTextMatrixOperator() : base(PdfContentStreamOperatorType.SetTextMatrix)
        {
        }

        /// <exclude/>
        public PdfSetTextMatrixOperator(double m11, double m12, double m21, double m22, double dx, double dy) : base(PdfContentStreamOperatorType.SetTextMatrix)
        {
            this.m11 = m11;
            this.m12 = m12;
            this.m21 = m21;
            this.m22 = m22;
            this.dx = dx;
            this.dy = dy;
        }

        /// <exclude/>
        public double M11
        {
            get
            {
                return m11;
            }
            set
            {
                m11 = value;
            }
        }

        /// <exclude/>
        public double M12
        {
            get
            {
                return m12;
            }
            set
            {
                m12 = value;
            }
        }

        /// <exclude/>
        public double M21
        {
            get
            {
                return m21;
            }
            set
            {
                m21 = value;
            }
        }

        /// <exclude/>
        public double M22
        {
            get
            {
                return m22;
            }
            set
            {
                m22 = value;
            }
        }

        /// <exclude/>
        public double DX
        {
            get
            {
                return dx;
            }
            set
            {
                dx = value;
            }
        }

        /// <exclude/>
        public double DY
        {
            get
            {
                return dy;
            }
            set
            {
                dy = value;
            }
        }

        internal override void Write(Stream stream)
        {
            // Operands are read by position, so swapping m12 and m21 would transpose the linear
            // part. For example, new PdfSetTextMatrixOperator(1, 0, 0, 1, 72, 720) writes 1, 0, 0,
            // 1, 72, 720 in that order, which is an identity scale with an offset of 72, 720, and
            // then the keyword.
            NETStandard.BookmarkHelper.WriteNumbers(stream, m11, m12, m21, m22, dx, dy);
            base.Write(stream);
        }
    }
}
