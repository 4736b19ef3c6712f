/*
 * Measures, splits and draws a string held in a flow-table cell. GetCellHeight turns the content,
 * font, inner margins and half of each border pen width into a height, and caches that height for
 * each width. SplitCell divides a cell that does not fit the remaining height into two copies made
 * by the copy constructor. The first copy has no bottom inner margin and the second has no top
 * inner margin, so nothing pads the cut. LayoutCell then draws the text with alignment taken for
 * each page, and clips single-line text whose overflow mode is NoOverflow.
 */
namespace Mivoza.Pdf.FlowDocument
{
    using System;
    using Mivoza.Pdf.Graphics;
    using Mivoza.Pdf.Graphics.Text;
    using Mivoza.Pdf.LogicalStructure;

    public partial class PdfFlowTableStringCell : PdfFlowTableCell
    {
        #region Fields

        /// <summary>
        /// The text drawn in the cell; null or empty makes GetCellHeight use base.SplitDockingPane
        /// instead of measuring text.
        /// </summary>
        private String content;
        /// <summary>
        /// When true, text wraps inside the cell's inner width and PdfTextEngine measures its
        /// height; when false, the text takes one line, one font size tall.
        /// </summary>
        private bool multiline;
        /// <summary>
        /// Passed to the text engine when measuring, splitting and drawing multiline text; the
        /// single-line path does not read it.
        /// </summary>
        private bool forceLongWordsWrap;
        /// <summary>
        /// Only NoOverflow combined with single-line text makes LayoutCell clip drawing to the area
        /// inside the borders.
        /// </summary>
        private PdfFlowTableStringCellOverflowMode overflowMode;
        private PdfBrush color;
        private PdfFont font;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Empty content, single-line, 10-point Helvetica, black brush and NoOverflow.
        /// </summary>
        public PdfFlowTableStringCell() : this("")
        {
        }

        public PdfFlowTableStringCell(String content) : this(content, false)
        {

        }

        public PdfFlowTableStringCell(String content, Boolean multiline)
        {
            this.content = content;
            this.multiline = multiline;
            this.overflowMode = PdfFlowTableStringCellOverflowMode.NoOverflow;
            this.font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            this.color = new PdfBrush(PdfRgbColor.Black);
        }

        /// <summary>
        /// Used by CloneCell and SplitCell. Font and brush references are shared with the source.
        /// Margins and borders are new objects built from the source's, so SplitCell can zero a
        /// margin on a copy without touching this cell's margins.
        /// </summary>
        public PdfFlowTableStringCell(PdfFlowTableStringCell source)
        {
            this.content = source.content;
            this.multiline = source.multiline;
            this.forceLongWordsWrap = source.forceLongWordsWrap;
            this.overflowMode = source.OverflowMode;

            this.Background = source.Background;
            this.color = source.color;
            this.font = source.font;

            this.InnerMargins = new PdfFlowContentMargins(source.InnerMargins);

            // DetachPlugin is copied only together with borders; without source borders both keep
            // the new object's starting values.
            if (source.Borders != null)
            {
                this.Borders = new PdfFlowContentBorders(source.Borders);
                this.DetachPlugin = source.DetachPlugin;
            }

            this.HorizontalAlign = source.HorizontalAlign;
            this.ShowToolbox = source.ShowToolbox;
            this.VerticalAlign = source.VerticalAlign;
            this.ExtractEmulator = source.ExtractEmulator;
            this.ColSpan = source.ColSpan;
            this.RowSpan = source.RowSpan;
        }

        #endregion Constructors

        #region Public Properties

        public String Content
        {
            get { return this.content; }
            set { this.content = value; }
        }

        public Boolean Multiline
        {
            get { return this.multiline; }
            set { this.multiline = value; }
        }

        public bool ForceLongWordsWrap
        {
            get { return this.forceLongWordsWrap; }
            set { this.forceLongWordsWrap = value; }
        }

        public PdfFlowTableStringCellOverflowMode OverflowMode
        {
            get { return this.overflowMode; }
            set { this.overflowMode = value; }
        }

        public PdfBrush Color
        {
            get { return this.color; }
            set { this.color = value; }
        }

        public PdfFont Font
        {
            get { return this.font; }
            set { this.font = value; }
        }

        #endregion

        #region Internal Methods

        internal override PdfFlowTableCell CloneCell()
        {
            return new PdfFlowTableStringCell(this);
        }

        /// <summary>
        /// Starts from AddWindow's result and clears only the text, so the copy keeps its other
        /// settings.
        /// </summary>
        internal override PdfFlowTableCell CloneCellEmpty()
        {
            PdfFlowTableStringCell cell = this.AddWindow() as PdfFlowTableStringCell;
            cell.content = "";

            return cell;
        }

        /// <summary>
        /// Sums the top and bottom inner margins, half of the top and bottom pen widths, and either
        /// the wrapped text height or one font size. Example: margins of 2 and 2, pens 1 point wide
        /// and a 10-point single-line font give 2 + 2 + 0.5 + 0.5 + 10 = 15.
        /// </summary>
        internal override double GetCellHeight(double width)
        {
            // The result is kept in cellHeight and keyed by width, so a repeated call with the
            // same width returns the stored value without measuring again.
            if (this.widthForCellHeight != width)
            {
                this.widthForCellHeight = width;
                this.cellHeight = 0;

                // Each border pen counts for half its width, and a missing pen counts as zero.
                PdfPen topBorderPen = this.DisableMenuItem();
                var borderTopWidth = (topBorderPen != null) ? topBorderPen.Width / 2 : 0;
                PdfPen rightBorderPen = this.HidePackage();
                var borderRightWidth = (rightBorderPen != null) ? rightBorderPen.Width / 2 : 0;
                PdfPen bottomBorderPen = this.OpenStore();
                var borderBottomWidth = (bottomBorderPen != null) ? bottomBorderPen.Width / 2 : 0;
                PdfPen leftBorderPen = this.SaveSolution();
                var borderLeftWidth = (leftBorderPen != null) ? leftBorderPen.Width / 2 : 0;

                if (!String.IsNullOrEmpty(this.content) && this.font != null)
                {
                    this.cellHeight = this.InnerMargins.Top + this.InnerMargins.Bottom + borderTopWidth + borderBottomWidth;

                    if (this.multiline)
                    {
                        // The wrap width is the cell width less the left and right margins and
                        // half of the left and right pen widths, e.g. 100 - 3 - 3 - 0.5 - 0.5 =
                        // 93.
                        this.cellHeight += PdfTextEngine.GetStringHeight(this.content, this.font, width - this.InnerMargins.Left - this.InnerMargins.Right - borderLeftWidth - borderRightWidth, this.forceLongWordsWrap);
                    }

                    else
                    {
                        this.cellHeight += this.font.Size;
                    }
                }

                else
                {
                    // Empty text or no font gives base.SplitDockingPane(width) instead of a height
                    // based on text.
                    this.cellHeight = base.SplitDockingPane(width);
                }
            }

            return this.cellHeight;
        }

        /// <summary>
        /// Returns a two-element array: first the part that stays within the given height, then the
        /// remainder. The first part's bottom margin and the second part's top margin are zeroed so
        /// no padding appears where the cell is cut.
        /// </summary>
        internal override PdfFlowTableCell[] SplitCell(double width, double height)
        {
            PdfFlowTableStringCell cell1 = null;
            PdfFlowTableStringCell cell2 = this;

            if (this.multiline)
            {
                PdfPen topBorderPen = this.DisableMenuItem();
                var borderTopWidth = (topBorderPen != null) ? topBorderPen.Width / 2 : 0;
                PdfPen bottomBorderPen = this.SaveSolution();
                var borderBottomWidth = (bottomBorderPen != null) ? bottomBorderPen.Width / 2 : 0;
                PdfPen rightBorderPen = this.HidePackage();
                var borderRightWidth = (rightBorderPen != null) ? rightBorderPen.Width / 2 : 0;

                // The available height subtracts only the top margin and half the top pen, because
                // cell1's bottom margin is set to zero. The width subtracts both margins and the
                // pens returned by SaveSolution and HidePackage.
                String cellContent = PdfTextEngine.GetStringInBox(this.content, this.font, width - this.InnerMargins.Left - this.InnerMargins.Right - borderBottomWidth - borderRightWidth, height - this.InnerMargins.Top - borderTopWidth, this.forceLongWordsWrap);

                // An empty result means no text fits; the else branch handles that case.
                if (cellContent != "")
                {
                    cell1 = new PdfFlowTableStringCell(this);
                    cell1.content = cellContent;
                    cell1.InnerMargins.Bottom = 0;
                    cell1.ColSpan = this.ColSpan;
                    cell1.RowSpan = this.RowSpan;
                    cell2 = new PdfFlowTableStringCell(this);
                    // The fitted text must be a leading part of content: if 11 characters fit,
                    // cell2 holds the text from index 11 on.
                    cell2.content = this.content.Substring(cellContent.Length);
                    cell2.InnerMargins.Top = 0;
                    cell2.ColSpan = this.ColSpan;
                    cell2.RowSpan = this.RowSpan;
                }

                else
                {
                    // When nothing fits, the first part is an empty placeholder flagged
                    // QuoteDeployment and the second part keeps all the text.
                    cell1 = new PdfFlowTableStringCell(this);
                    cell1.content = "";
                    cell1.InnerMargins.Bottom = 0;
                    cell1.ColSpan = this.ColSpan;
                    cell1.RowSpan = this.RowSpan;
                    cell1.QuoteDeployment = true;
                    cell2 = new PdfFlowTableStringCell(this);
                    cell2.InnerMargins.Top = 0;
                    cell2.ColSpan = this.ColSpan;
                    cell2.RowSpan = this.RowSpan;
                }
            }

            else
            {
                // Single-line text is never divided, so the whole string goes to one side. It
                // stays in cell1 when SplitDockingPane(width) is below height and the cached
                // cellHeight is positive. Otherwise cell1 becomes the empty flagged placeholder
                // and cell2 holds the text.
                if (this.SplitDockingPane(width) < height && this.cellHeight > 0)
                {
                    cell1 = new PdfFlowTableStringCell(this);
                    cell1.InnerMargins.Bottom = 0;
                    cell1.ColSpan = this.ColSpan;
                    cell1.RowSpan = this.RowSpan;

                    cell2 = new PdfFlowTableStringCell(this);
                    cell2.content = "";
                    cell2.InnerMargins.Top = 0;
                    cell2.ColSpan = this.ColSpan;
                    cell2.RowSpan = this.RowSpan;
                    cell2.QuoteDeployment = true;
                }

                else
                {
                    cell1 = new PdfFlowTableStringCell(this);
                    cell1.content = "";
                    cell1.InnerMargins.Bottom = 0;
                    cell1.ColSpan = this.ColSpan;
                    cell1.RowSpan = this.RowSpan;
                    cell1.QuoteDeployment = true;

                    cell2 = new PdfFlowTableStringCell(this);
                    cell2.InnerMargins.Top = 0;
                    cell2.ColSpan = this.ColSpan;
                    cell2.RowSpan = this.RowSpan;
                }
            }

            // Both halves point at this cell's structure element, so text drawn from either one is
            // appended under the same parent.
            if (cell1 != null)
            {
                cell1.StructureElement = this.structureElement;
            }

            if (cell2 != null)
            {
                cell2.StructureElement = this.structureElement;
            }

            return new PdfFlowTableCell[]
            {
                cell1, cell2
            };
        }

        /// <summary>
        /// Draws the cell at (x, y) with the given size on page. InsertCondition and UpdateContext
        /// run before any text, and the four pens are the same ones GetCellHeight uses.
        /// </summary>
        internal override void LayoutCell(PdfGraphics graphics, int page, double x, double y, double width, double height)
        {
            this.InsertCondition(graphics, page, x, y, width, height);

            PdfPen topBorderPen = this.DisableMenuItem();
            var borderTopWidth = (topBorderPen != null) ? topBorderPen.Width / 2 : 0;
            PdfPen rightBorderPen = this.HidePackage();
            var borderRightWidth = (rightBorderPen != null) ? rightBorderPen.Width / 2 : 0;
            PdfPen bottomBorderPen = this.OpenStore();
            var borderBottomWidth = (bottomBorderPen != null) ? bottomBorderPen.Width / 2 : 0;
            PdfPen leftBorderPen = this.SaveSolution();
            var borderLeftWidth = (leftBorderPen != null) ? leftBorderPen.Width / 2 : 0;

            this.UpdateContext(graphics, topBorderPen, rightBorderPen, bottomBorderPen, leftBorderPen, x, y, width, height);

            // The save here and the restore at the end share one condition, which keeps the
            // graphics state balanced; changing one without the other would leave the state stack
            // unbalanced.
            if (this.overflowMode == PdfFlowTableStringCellOverflowMode.NoOverflow && !this.multiline)
            {
                graphics.SaveGraphicsState();
                PdfPath rectangle = new PdfPath();
                rectangle.AddRectangle(x + borderLeftWidth, y + borderTopWidth, width - borderLeftWidth - borderRightWidth, height - borderTopWidth - borderBottomWidth);
                graphics.SetClip(rectangle);
            }

            // An empty string still passes this check and is handed to DrawString.
            if (this.content != null && this.font != null && this.color != null)
            {
                PdfStringAppearanceOptions appearanceOptions = new PdfStringAppearanceOptions();
                appearanceOptions.Brush = this.color;
                appearanceOptions.Font = this.font;

                PdfStringLayoutOptions layoutOptions = new PdfStringLayoutOptions();
                // The default anchor is the inner top-left corner: the cell origin plus the margin
                // plus half the border width.
                layoutOptions.X = x + this.InnerMargins.Left + borderLeftWidth;
                layoutOptions.Y = y + this.InnerMargins.Top + borderTopWidth;

                // Horizontal alignment comes from DisconnectPciture for this page. For single-line
                // text the X anchor moves: Center uses x + width / 2, e.g. 100 + 80 / 2 = 140, and
                // Far uses the inner right edge, e.g. 100 + 80 - 3 - 0.5 = 176.5. Multiline text
                // keeps the left anchor and aligns within the Width set below.
                switch (this.DisconnectPciture(page))
                {
                    case PdfGraphicAlign.Near:
                        layoutOptions.HorizontalAlign = PdfStringHorizontalAlign.Left;

                        break;

                    case PdfGraphicAlign.Center:
                        layoutOptions.HorizontalAlign = PdfStringHorizontalAlign.Center;

                        if (!this.multiline)
                        {
                            layoutOptions.X = x + width / 2;
                        }

                        break;

                    case PdfGraphicAlign.Far:
                        layoutOptions.HorizontalAlign = PdfStringHorizontalAlign.Right;

                        if (!this.multiline)
                        {
                            layoutOptions.X = x + width - this.InnerMargins.Right - borderRightWidth;
                        }

                        break;
                }

                // Vertical alignment comes from ToggleFunction for this page and follows the
                // horizontal case: single-line Center anchors at y + height / 2, and Far anchors
                // at the inner bottom edge.
                switch (this.ToggleFunction(page))
                {
                    case PdfGraphicAlign.Near:
                        layoutOptions.VerticalAlign = PdfStringVerticalAlign.Top;

                        break;

                    case PdfGraphicAlign.Center:
                        layoutOptions.VerticalAlign = PdfStringVerticalAlign.Middle;

                        if (!this.multiline)
                        {
                            layoutOptions.Y = y + height / 2;
                        }

                        break;

                    case PdfGraphicAlign.Far:
                        layoutOptions.VerticalAlign = PdfStringVerticalAlign.Bottom;

                        if (!this.multiline)
                        {
                            layoutOptions.Y = y + height - this.InnerMargins.Bottom - borderBottomWidth;
                        }

                        break;
                }

                // Only multiline text gets a box, sized as the cell less both margins and both
                // border halves on each axis.
                if (this.multiline)
                {
                    layoutOptions.Width = width - this.InnerMargins.Left - this.InnerMargins.Right - borderLeftWidth - borderRightWidth;
                    layoutOptions.Height = height - this.InnerMargins.Top - this.InnerMargins.Bottom - borderTopWidth - borderBottomWidth;
                    layoutOptions.ForceLongWordsWrap = this.forceLongWordsWrap;
                }

                PdfStructureElement structureElement = null;

                // Each layout call appends a new "P" element under the cell's structure element,
                // and the drawn text is tagged with that element.
                if (this.structureElement != null)
                {
                    structureElement = new PdfStructureElement("P");
                    this.structureElement.AppendChild(structureElement);
                }

                graphics.DrawString(this.content, appearanceOptions, layoutOptions, structureElement);
            }

            // Restores the state saved before clipping, so later drawing is not clipped to this
            // cell.
            if (this.overflowMode == PdfFlowTableStringCellOverflowMode.NoOverflow && !this.multiline)
            {
                graphics.RestoreGraphicsState();
            }
        }

        #endregion
    }
}
