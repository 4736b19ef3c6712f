using System.IO;

namespace Mivoza.Pdf.Graphics.Operators
{
    /// <exclude/>
    public class PdfSetTextRenderingOperator : PdfContentStreamOperator
    {
        int textRendering;

        /// <exclude/>
        public PdfSetTextRenderingOperator() : base(PdfContentStreamOperatorType.SetTextRendering)
        {
        }

        /// <exclude/>
        public PdfSetTextRenderingOperator(int textRendering) : base(PdfContentStreamOperatorType.SetTextRendering)
        {
            this.textRendering = textRendering;
        }

        /// <exclude/>
        public int TextRendering
        {
            get
            {
                return textRendering;
            }
            set
            {
                // Values are clamped to the range 0 to 7, so 9 becomes 7 and -2 becomes 0. The
                // constructor assigns the field directly and does not go through this clamp.
                textRendering = (value < 0 ? 0 : ((value > 7) ? 7 : value));
            }
        }

        /// <summary>
        /// This uses WriteIntegers rather than WriteNumbers because the mode is an int and not a
        /// double.
        /// </summary>
        internal override void Write(Stream stream)
        {
            NETStandard.BookmarkHelper.WriteIntegers(stream, textRendering);
            base.Write(stream);
        }
    }
}
