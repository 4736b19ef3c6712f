using System.IO;

namespace Mivoza.Pdf.Graphics.Operators
{
    /// <exclude/>
    public class PdfSetTextHorizontalScalingOperator : PdfContentStreamOperator
    {
        double horizontalScaling;

        /// <exclude/>
        public PdfSetTextHorizontalScalingOperator() : base(PdfContentStreamOperatorType.SetTextHorizontalScaling)
        {
        }

        /// <exclude/>
        public PdfSetTextHorizontalScalingOperator(double horizontalScaling) : base(PdfContentStreamOperatorType.SetTextHorizontalScaling)
        {
            this.horizontalScaling = horizontalScaling;
        }

        /// <exclude/>
        public double HorizontalScaling
        {
            get
            {
                return horizontalScaling;
            }
            set
            {
                horizontalScaling = value;
            }
        }

        /// <summary>
        /// Operands are written before base.Write is called, because PDF content syntax
        /// puts operands ahead of the operator. The scaling is written exactly as stored, with no
        /// range check.
        /// </summary>
        internal override void Write(Stream stream)
        {
            NETStandard.BookmarkHelper.WriteNumbers(stream, horizontalScaling);
            base.Write(stream);
        }
    }
}
