/*
 * Holds a table column's width, a flag saying whether that width is relative to the table, its two
 * alignments and its background. Cells read the alignments and background as fallbacks when their
 * own values are unset. The constructors chain down to the four-argument one, and the copy
 * constructor copies all five fields.
 */
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
    public class PdfFlowTableColumn
    {
        private double _width;
        private bool _widthIsRelativeToTable;
        private PdfGraphicAlign _horizontalAlign;
        private PdfGraphicAlign _verticalAlign;
        private PdfBrush _background;

        /// <summary>
        /// The default is width 0, a non-relative width, Near alignments and no background.
        /// </summary>
        public PdfFlowTableColumn()
            : this(default(double))
        {
        }

        public PdfFlowTableColumn(PdfFlowTableColumn source)
        {
            this._width = source._width;
            this._widthIsRelativeToTable = source._widthIsRelativeToTable;
            this._horizontalAlign = source._horizontalAlign;
            this._verticalAlign = source._verticalAlign;
            this._background = source._background;
        }

        public PdfFlowTableColumn(double width)
            : this(width, false)
        {
        }

        public PdfFlowTableColumn(double width, bool widthIsRelativeToTable)
            : this(width, PdfGraphicAlign.Near, PdfGraphicAlign.Near, null)
        {
            // The chained constructor resets the relative flag to false, so the flag has to be
            // applied after it runs.
            this._widthIsRelativeToTable = widthIsRelativeToTable;
        }

        public PdfFlowTableColumn(double width, PdfGraphicAlign horizontalAlign, PdfGraphicAlign verticalAlign, PdfBrush background)
        {
            this._width = width;
            this._widthIsRelativeToTable = false;
            this._horizontalAlign = horizontalAlign;
            this._verticalAlign = verticalAlign;
            this._background = background;
        }

        public double Width
        {
            get { return this._width; }
            set { this._width = value; }
        }

        public bool WidthIsRelativeToTable
        {
            get { return this._widthIsRelativeToTable; }
            set { this._widthIsRelativeToTable = value; }
        }

        public PdfGraphicAlign HorizontalAlign
        {
            get { return this._horizontalAlign; }
            set { this._horizontalAlign = value; }
        }

        public PdfGraphicAlign VerticalAlign
        {
            get { return this._verticalAlign; }
            set { this._verticalAlign = value; }
        }

        public PdfBrush Background
        {
            get { return this._background; }
            set { this._background = value; }
        }
    }
}
