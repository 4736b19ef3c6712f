namespace Mivoza.Pdf.Graphics.Text
{
    /// <summary>
    /// Represents output text line.
    /// </summary>
    public class PdfTextLine
    {
        private string text;
        private PdfVisualRectangle rectangle;

        /// <summary>
        /// Text and rectangle are stored as given; the engine passes text already trimmed at the
        /// end.
        /// </summary>
        internal PdfTextLine(string text, PdfVisualRectangle rectangle)
        {
            this.text = text;
            this.rectangle = rectangle;
        }

        /// <summary>
        /// Gets text of line.
        /// </summary>
        public string Text
        {
            get { return text; }
            // The setter is internal, so only the library can change a line after it is built.
            internal set { text = value; }
        }

        /// <summary>
        /// Gets bounading rectangle of the line text.
        /// </summary>
        public PdfVisualRectangle Rectangle
        {
            get { return rectangle; }
            internal set { rectangle = value; }
        }
    }
}
