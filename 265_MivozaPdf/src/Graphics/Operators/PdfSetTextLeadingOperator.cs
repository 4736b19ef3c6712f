using System.IO;

namespace Mivoza.Pdf.Graphics.Operators
{
    /// <exclude/>
    public class PdfSetTextLeadingOperator : PdfContentStreamOperator
    {
        double textLeading;

        /// <exclude/>
        public PdfSetTextLeadingOperator() : base(PdfContentStreamOperatorType.SetTextLeading)
        {
        }

        /// <exclude/>
        public PdfSetTextLeadingOperator(double textLeading) : base(PdfContentStreamOperatorType.SetTextLeading)
        {
            this.textLeading = textLeading;
        }

        /// <exclude/>
        public double TextLeading
        {
            get
            {
                return textLeading;
            }
            set
            {
                textLeading = value;
            }
        }

        /// <summary>
        /// Operands are written before base.Write is called, because PDF content syntax
        /// puts operands ahead of the operator. The leading value is written as stored.
        /// </summary>
        internal override void Write(Stream stream)
        {
            NETStandard.BookmarkHelper.WriteNumbers(stream, textLeading);
            base.Write(stream);
        }
    }
}
