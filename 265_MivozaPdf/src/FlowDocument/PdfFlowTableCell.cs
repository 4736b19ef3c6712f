/*
 * Defines the common behavior of a flow-table cell. A cell holds span, margins, alignment, border,
 * background and tagged-structure settings, and resolves each unset setting from its row, its
 * table or a column. Subclasses override measuring, splitting, cloning and layout; the base
 * versions return the stored height, null or nothing. Rendering code calls RenderCellBackground
 * and RenderCellBorders, and both read their resolved values through the GetCell_ methods. A cell
 * gets its Row back-reference when it is added to a PdfFlowTableCellCollection, so every row,
 * table or column fallback depends on that attachment.
 */
using System;

using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.FlowDocument
{
    public abstract partial class PdfFlowTableCell
    {
        /// <summary>
        /// One-entry height cache for subclasses: the width last measured and the height found for
        /// that width.
        /// </summary>
        protected double widthForCellHeight;
        protected double cellHeight;
        private PdfFlowTableRow _row;
        private PdfBrush _background;
        private PdfFlowContentMargins _innerMargins;
        /// <summary>
        /// Spans start at 1, and the setters below keep them at 1 or more.
        /// </summary>
        private uint _rowSpan;
        private uint _colSpan;
        private PdfGraphicAlign _horizontalAlign;
        private PdfGraphicAlign _verticalAlign;
        /// <summary>
        /// These flags record that an alignment was assigned. GetCell_HorizontalAlign and
        /// GetCell_VerticalAlign use the cell's own value only when its flag is true; otherwise
        /// they use the column's value.
        /// </summary>
        private bool _horizontalAlignIsSet;
        private bool _verticalAlignIsSet;
        private PdfFlowContentBorders _flowBorders;
        protected PdfStructureElement structureElement;
        private object _tag;
        /// <summary>
        /// Separates "Borders never assigned" from "Borders assigned null". When no Borders object
        /// exists, only the never-assigned case falls back to the table border.
        /// </summary>
        private bool _bordersSet;
        private bool _hasCustomStructure;

        public PdfFlowTableCell()
        {
            this._background = null;
            this._innerMargins = new PdfFlowContentMargins();
            this._horizontalAlign = PdfGraphicAlign.Near;
            this._verticalAlign = PdfGraphicAlign.Near;
            // -1 marks that no width has been measured yet, so the first GetCellHeight call in a
            // subclass computes instead of returning the initial 0.
            this.widthForCellHeight = -1;
            this.cellHeight = 0;
            this._rowSpan = 1;
            this._colSpan = 1;
            this._hasCustomStructure = false;
        }

        /// <summary>
        /// True unless HasCustomStructure is set. The composite cell's SplitCell sets it on the
        /// empty pieces it creates.
        /// </summary>
        internal virtual bool UsesDefaultStructure
        {
            get { return !this._hasCustomStructure; }
        }

        public PdfFlowTableRow Row
        {
            get { return this._row; }
            internal set { this._row = value; }
        }

        public PdfBrush Background
        {
            get { return this._background; }
            set { this._background = value; }
        }

        public PdfFlowContentMargins InnerMargins
        {
            get { return this._innerMargins; }
            set
            {
                // Rejecting null keeps InnerMargins non-null, because height and layout code read
                // its sides without checking.
                if (value == null)
                {
                    throw new ArgumentNullException("InnerMargins");
                }
                this._innerMargins = value;
            }
        }

        public uint RowSpan
        {
            get { return this._rowSpan; }
            set
            {
                // The value is unsigned, so only 0 is rejected here; the same holds for ColSpan.
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("RowSpan cannot be less than 1.");
                }
                this._rowSpan = value;
            }
        }

        public uint ColSpan
        {
            get { return this._colSpan; }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("ColSpan cannot be less than 1.");
                }
                this._colSpan = value;
            }
        }

        public PdfGraphicAlign HorizontalAlign
        {
            get { return this._horizontalAlign; }
            set
            {
                this._horizontalAlign = value;
                // Any assignment marks the alignment as explicit, even assigning Near, so the
                // column's alignment stops applying.
                this._horizontalAlignIsSet = true;
            }
        }

        public PdfGraphicAlign VerticalAlign
        {
            get { return this._verticalAlign; }
            set
            {
                this._verticalAlign = value;
                this._verticalAlignIsSet = true;
            }
        }

        internal bool HorizontalAlignIsSet
        {
            get { return this._horizontalAlignIsSet; }
            set { this._horizontalAlignIsSet = value; }
        }

        internal bool VerticalAlignIsSet
        {
            get { return this._verticalAlignIsSet; }
            set { this._verticalAlignIsSet = value; }
        }

        public PdfFlowContentBorders Borders
        {
            get { return this._flowBorders; }
            set
            {
                this._flowBorders = value;
                // Assigning null here also sets BordersSet, and that turns off the table-border
                // fallback for all four sides.
                this._bordersSet = true;
            }
        }

        public PdfStructureElement StructureElement
        {
            get { return this.structureElement; }
            set { this.structureElement = value; }
        }

        public object Tag
        {
            get { return this._tag; }
            set { this._tag = value; }
        }

        internal bool BordersSet
        {
            get { return this._bordersSet; }
            set { this._bordersSet = value; }
        }

        internal bool HasCustomStructure
        {
            get { return this._hasCustomStructure; }
            set { this._hasCustomStructure = value; }
        }

        /// <summary>
        /// The base cell has no content to copy or split, so these return null and subclasses
        /// supply real results.
        /// </summary>
        internal virtual PdfFlowTableCell CloneCell()
        {
            return null;
        }

        internal virtual PdfFlowTableCell CloneCellEmpty()
        {
            return null;
        }

        internal virtual double GetCellHeight(double width)
        {
            // Returns whatever a subclass last stored, which is 0 when nothing has been measured.
            return this.cellHeight;
        }

        internal virtual PdfFlowTableCell[] SplitCell(double width, double height)
        {
            return null;
        }

        internal virtual void LayoutCell(PdfGraphics graphics, int columnIndex, double x, double y, double width, double height)
        {
        }

        /// <summary>
        /// Background comes from the cell, then the row, then the column. When the cell is tagged,
        /// the rectangle is wrapped as artifact content so it stays out of the logical structure.
        /// Begin and End sit under the same condition so they always pair.
        /// </summary>
        internal void RenderCellBackground(PdfGraphics graphics, int columnIndex, double x, double y, double width, double height)
        {
            PdfBrush background = this.GetCell_Background(columnIndex);
            if (background != null)
            {
                if (this.structureElement != null)
                {
                    graphics.BeginArtifactMarkedContent();
                }
                graphics.DrawRectangle(background, x, y, width, height);
                if (this.structureElement != null)
                {
                    graphics.EndMarkedContent();
                }
            }
        }

        /// <summary>
        /// Resolves each side's pen through the fallback rules, then delegates the drawing to the
        /// overload below.
        /// </summary>
        internal void RenderCellBorders(PdfGraphics graphics, double x, double y, double width, double height)
        {
            PdfPen tBorderWidth = this.GetCell_BorderTop();
            double tBorderTopWidth = tBorderWidth == null ? 0 : tBorderWidth.Width / 2;

            PdfPen rBorderWidth = this.GetCell_BorderRight();
            double rBorderRightWidth = rBorderWidth == null ? 0 : rBorderWidth.Width / 2;

            PdfPen bBorderWidth = this.GetCell_BorderBottom();
            double bBorderBottomWidth = bBorderWidth == null ? 0 : bBorderWidth.Width / 2;

            PdfPen lBorderWidth = this.GetCell_BorderLeft();
            double lBorderLeftWidth = lBorderWidth == null ? 0 : lBorderWidth.Width / 2;

            this.RenderCellBorders(graphics, tBorderWidth, rBorderWidth, bBorderWidth, lBorderWidth, x, y, width, height);
        }

        /// <summary>
        /// y grows downward here: the bottom edge is at y + height.
        /// </summary>
        internal void RenderCellBorders(PdfGraphics graphics, PdfPen top, PdfPen right, PdfPen bottom, PdfPen left, double x, double y, double width, double height)
        {
            if (top != null)
            {
                // When the same pen object is on all four sides, the border is drawn as a single
                // rectangle and the method returns early, skipping the per-side lines.
                if (top == right && right == bottom && bottom == left && left == top)
                {
                    if (this.structureElement != null)
                    {
                        graphics.BeginArtifactMarkedContent();
                    }
                    graphics.DrawRectangle(top, x, y, width, height);
                    if (this.structureElement != null)
                    {
                        graphics.EndMarkedContent();
                    }
                    return;
                }
            }
            // Marked content is opened only if at least one line will be drawn, so no empty
            // artifact sequence is written and Begin and End stay paired.
            bool haveGraphicsStructure = top != null || right != null || bottom != null || left != null;
            if ((this.structureElement != null) && haveGraphicsStructure)
            {
                graphics.BeginArtifactMarkedContent();
            }
            double tBorderTopWidth = 0;
            if (top != null)
            {
                // The top edge runs left to right. The bottom edge runs right to left, the right
                // edge top to bottom, and the left edge bottom to top.
                graphics.DrawLine(top, x, y, x + width, y);
                tBorderTopWidth = top.Width / 2;
            }
            double bBorderBottomWidth = 0;
            if (bottom != null)
            {
                graphics.DrawLine(bottom, x + width, y + height, x, y + height);
                bBorderBottomWidth = bottom.Width / 2;
            }
            if (right != null)
            {
                // With butt caps a vertical line stops exactly at its end point, leaving the
                // corner half of a horizontal border uncovered, so the line is extended by half
                // the top and bottom widths. For example, a top pen of width 2 and a bottom pen of
                // width 4 make the right line run from y - 1 to y + height + 2. Other caps already
                // reach past the end point, so no extension is added.
                double topWidth = tBorderTopWidth;
                double bottomWidth = bBorderBottomWidth;
                if (right.LineCap != PdfLineCap.Butt)
                {
                    topWidth = 0;
                    bottomWidth = 0;
                }
                graphics.DrawLine(right, x + width, y - topWidth, x + width, y + height + bottomWidth);
            }
            if (left != null)
            {
                double topWidth = tBorderTopWidth;
                double bottomWidth = bBorderBottomWidth;
                if (left.LineCap != PdfLineCap.Butt)
                {
                    topWidth = 0;
                    bottomWidth = 0;
                }
                graphics.DrawLine(left, x, y + height + bottomWidth, x, y - topWidth);
            }

            if ((this.structureElement != null) && haveGraphicsStructure)
            {
                graphics.EndMarkedContent();
            }
        }

        /// <summary>
        /// Requires the cell to be attached to a row whose Table is set; the table computes the
        /// index.
        /// </summary>
        internal int GetCellIndex()
        {
            return this._row.Table.GetCellIndex(this);
        }

        /// <summary>
        /// The cell's own top pen wins. The table Border is used in two cases: Borders was never
        /// assigned, or Borders exists with Top null and UseTableTop false. Otherwise the result is
        /// null, so Borders assigned null, or Top null with UseTableTop true, draws no top border.
        /// </summary>
        internal PdfPen GetCell_BorderTop()
        {
            PdfPen border = null;
            if (this._flowBorders != null)
            {
                if (this._flowBorders.Top != null)
                {
                    border = this._flowBorders.Top;
                }
            }
            if (this._flowBorders == null && !this._bordersSet ||
                this._flowBorders != null && this._flowBorders.Top == null && !this._flowBorders.UseTableTop)
            {
                if (this._row != null)
                {
                    if (this._row.Table != null)
                    {
                        border = this._row.Table.Border;
                    }
                }
            }
            return border;
        }

        /// <summary>
        /// Same resolution as GetCell_BorderTop, for the right side and UseTableRight.
        /// </summary>
        internal PdfPen GetCell_BorderRight()
        {
            PdfPen border = null;
            if (this._flowBorders != null)
            {
                if (this._flowBorders.Right != null)
                {
                    border = this._flowBorders.Right;
                }
            }
            if (this._flowBorders == null && !this._bordersSet ||
                this._flowBorders != null && this._flowBorders.Right == null && !this._flowBorders.UseTableRight)
            {
                if (this._row != null && this._row.Table != null)
                {
                    border = this._row.Table.Border;
                }
            }
            return border;
        }

        /// <summary>
        /// Same resolution as GetCell_BorderTop, for the bottom side and UseTableBottom.
        /// </summary>
        internal PdfPen GetCell_BorderBottom()
        {
            PdfPen border = null;
            if (this._flowBorders != null)
            {
                if (this._flowBorders.Bottom != null)
                {
                    border = this._flowBorders.Bottom;
                }
            }
            if (this._flowBorders == null && !this._bordersSet ||
                this._flowBorders != null && this._flowBorders.Bottom == null && !this._flowBorders.UseTableBottom)
            {
                if (this._row != null)
                {
                    if (this._row.Table != null)
                    {
                        border = this._row.Table.Border;
                    }
                }
            }
            return border;
        }

        /// <summary>
        /// Same resolution as GetCell_BorderTop, for the left side and UseTableLeft.
        /// </summary>
        internal PdfPen GetCell_BorderLeft()
        {
            PdfPen border = null;
            if (this._flowBorders != null)
            {
                if (this._flowBorders.Left != null)
                {
                    border = this._flowBorders.Left;
                }
            }
            if (this._flowBorders == null && !this._bordersSet ||
                this._flowBorders != null && this._flowBorders.Left == null && !this._flowBorders.UseTableLeft)
            {
                if (this._row != null)
                {
                    if (this._row.Table != null)
                    {
                        border = this._row.Table.Border;
                    }
                }
            }
            return border;
        }

        internal PdfBrush GetCell_Background(int columnIndex)
        {
            // The order is cell brush, then row brush, then the brush of the column at
            // columnIndex. The column is checked only when the cell has a row and neither brush is
            // set; the result is null if nothing is found.
            PdfBrush background = this._background;
            if (background == null)
            {
                if (this._row != null)
                {
                    background = this._row.Background;
                    if (background == null)
                    {
                        background = this._row.Table.Columns[columnIndex].Background;
                    }
                }
            }
            return background;
        }

        internal PdfGraphicAlign GetCell_HorizontalAlign(int columnIndex)
        {
            // An explicitly set value wins, then the column's alignment, then Near when there is
            // no row or table.
            PdfGraphicAlign horAligh = PdfGraphicAlign.Near;
            if (this._horizontalAlignIsSet)
            {
                horAligh = this._horizontalAlign;
            }
            else if (this._row != null)
            {
                if (this._row.Table != null)
                {
                    horAligh = this._row.Table.Columns[columnIndex].HorizontalAlign;
                }
            }
            return horAligh;
        }

        internal PdfGraphicAlign GetCell_VerticalAlign(int columnIndex)
        {
            // Same order as the horizontal case: explicit value, column value, then Near.
            PdfGraphicAlign verticalAligh = PdfGraphicAlign.Near;
            if (this._verticalAlignIsSet)
            {
                verticalAligh = this._verticalAlign;
            }
            else if (this._row != null)
            {
                if (this._row.Table != null)
                {
                    verticalAligh = this._row.Table.Columns[columnIndex].VerticalAlign;
                }
            }
            return verticalAligh;
        }

        internal virtual void CustomizeCellStructure(PdfStructureElement parentElement, PdfStructureElement tableElement)
        {
            // A cell without its own structure element adopts tableElement and stores it, so later
            // calls reuse it. The element is then appended under parentElement.
            if (this.structureElement == null)
            {
                this.structureElement = tableElement;
            }
            parentElement.AppendChild(this.structureElement);
        }
    }

    /// <summary>
    /// Keeps each cell's Row back-reference in step with membership: an inserted or replaced cell
    /// gets this row, and a removed cell gets null.
    /// </summary>
    public class PdfFlowTableCellCollection : System.Collections.ObjectModel.Collection<PdfFlowTableCell>
    {
        private PdfFlowTableRow _row;

        internal PdfFlowTableCellCollection(PdfFlowTableRow row)
        {
            this._row = row;
        }

        protected override void InsertItem(int index, PdfFlowTableCell newItem)
        {
            // A null item may be inserted; it simply gets no Row.
            if (newItem != null)
            {
                newItem.Row = this._row;
            }
            base.InsertItem(index, newItem);
        }

        protected override void SetItem(int index, PdfFlowTableCell newItem)
        {
            newItem.Row = this._row;
            base.SetItem(index, newItem);
        }

        protected override void RemoveItem(int index)
        {
            // Row is cleared before the base removal, while this[index] still refers to the cell
            // being removed.
            this[index].Row = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
        }
    }

    /// <summary>
    /// Page and Cell are fixed at construction. CellBounds is filled in later by internal code
    /// before the event is raised.
    /// </summary>
    public class PdfFlowTableCellDrawEventArgs : EventArgs
    {
        private PdfPage _page;
        private PdfFlowTableCell _cell;
        private PdfVisualRectangle _cellBounds;

        internal PdfFlowTableCellDrawEventArgs(PdfPage page, PdfFlowTableCell cell)
        {
            this._page = page;
            this._cell = cell;
        }
        /// <summary>
        /// Pdf page
        /// </summary>
        public PdfPage Page
        {
            get { return this._page; }
        }
        /// <summary>
        /// Pdf flow table cell
        /// </summary>
        public PdfFlowTableCell Cell
        {
            get { return this._cell; }
        }

        /// <summary>
        /// rectangle for drawing cell.
        /// </summary>
        public PdfVisualRectangle CellBounds
        {
            get { return this._cellBounds; }
            internal set { this._cellBounds = value; }
        }
    }
}
