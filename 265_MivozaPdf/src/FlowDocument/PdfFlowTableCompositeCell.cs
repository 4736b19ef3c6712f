/*
 * Implements a table cell whose content is a list of flow items stacked vertically. Its height is
 * the sum of the margins, the half border widths and each item's height at the inner width, and it
 * is cached per width. SplitCell divides the items at a height limit, splitting one item if it has
 * to, and returns the part that fits first and the remainder second. LayoutCell draws the
 * background and borders, aligns the content, and renders each item twice: once to measure it and
 * once to draw it.
 */
using System;
using System.Linq;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.FlowDocument
{
    public class PdfFlowTableCompositeCell : PdfFlowTableCell
    {
        private PdfFlowContentCollection _content;

        public PdfFlowTableCompositeCell()
        {
            this._content = new PdfFlowContentCollection();
        }

        /// <summary>
        /// Borders is copied only when the source has a Borders object. Otherwise BordersSet stays
        /// false, so the copy falls back to the table border.
        /// </summary>
        public PdfFlowTableCompositeCell(PdfFlowTableCompositeCell source)
            : this()
        {
            this.Background = source.Background;
            this.InnerMargins = new PdfFlowContentMargins(source.InnerMargins);
            if (source.Borders != null)
            {
                this.Borders = new PdfFlowContentBorders(source.Borders);
                this.BordersSet = source.BordersSet;
            }
            this.HorizontalAlign = source.HorizontalAlign;
            // The setter has just marked the alignment as explicit, and resetting the flag
            // afterward means the copy resolves its alignment from the column again.
            this.HorizontalAlignIsSet = false;
            this.VerticalAlign = source.VerticalAlign;
            this.VerticalAlignIsSet = false;
            this.ColSpan = source.ColSpan;
            this.RowSpan = source.RowSpan;
            for (int i = 0; i < source._content.Count; i++)
            {
                this._content.Add(source._content[i]);
            }
        }

        public PdfFlowContentCollection Content
        {
            get { return this._content; }
        }

        internal override PdfFlowTableCell CloneCell()
        {
            return new PdfFlowTableCompositeCell(this);
        }

        internal override PdfFlowTableCell CloneCellEmpty()
        {
            // The empty copy keeps the margins, borders, spans and background, but its content is
            // cleared.
            PdfFlowTableCompositeCell cell = (PdfFlowTableCompositeCell)this.CloneCell();
            cell._content.Clear();
            return cell;
        }

        internal override double GetCellHeight(double width)
        {
            // Only an exact width match reuses the cached height. On a miss, each item's layout is
            // reset before it is measured again.
            if (this.widthForCellHeight != width)
            {
                this.widthForCellHeight = width;
                this.cellHeight = 0;
                PdfPen tBorderWidth = this.GetCell_BorderTop();
                double tBorderTopWidth = tBorderWidth == null ? 0 : tBorderWidth.Width / 2;
                PdfPen bBorderWidth = this.GetCell_BorderBottom();
                double bBorderBottomWidth = bBorderWidth == null ? 0 : bBorderWidth.Width / 2;
                PdfPen rBorderWidth = this.GetCell_BorderRight();
                double rBorderRightWidth = rBorderWidth == null ? 0 : rBorderWidth.Width / 2;
                PdfPen lBorderWidth = this.GetCell_BorderLeft();
                double lBorderLeftWidth = lBorderWidth == null ? 0 : lBorderWidth.Width / 2;
                // Example: margins of 2 on every side with 1-wide pens on all sides give a
                // starting height of 2 + 2 + 0.5 + 0.5 = 5. For width 200, the content width is
                // 200 - 2 - 2 - 0.5 - 0.5 = 195.
                this.cellHeight = this.InnerMargins.Top + this.InnerMargins.Bottom + tBorderTopWidth + bBorderBottomWidth;
                double contentWidth = width - this.InnerMargins.Left - this.InnerMargins.Right - lBorderLeftWidth - rBorderRightWidth;
                for (int i = 0; i < this._content.Count; i++)
                {
                    this._content[i].ResetContentLayout();
                    this.cellHeight += this._content[i].GetContentHeight(contentWidth);
                }
            }
            return this.cellHeight;
        }

        internal override PdfFlowTableCell[] SplitCell(double width, double height)
        {
            PdfFlowTableCompositeCell nextCell = null;
            PdfFlowTableCompositeCell currentCell = this;
            PdfPen tBorderWidth = this.GetCell_BorderTop();
            double tBorderTopWidth = tBorderWidth == null ? 0 : tBorderWidth.Width / 2;
            PdfPen bBorderWidth = this.GetCell_BorderBottom();
            double bBorderBottomWidth = bBorderWidth == null ? 0 : bBorderWidth.Width / 2;
            PdfPen rBorderWidth = this.GetCell_BorderRight();
            double rBorderRightWidth = rBorderWidth == null ? 0 : rBorderWidth.Width / 2;
            PdfPen lBorderWidth = this.GetCell_BorderLeft();
            double lBorderLeftWidth = lBorderWidth == null ? 0 : lBorderWidth.Width / 2;
            double columnWidth = width - this.InnerMargins.Left - this.InnerMargins.Right - lBorderLeftWidth - rBorderRightWidth;
            // This is the vertical space left for content after the top margin and the top and
            // bottom half border widths.
            double rowHeight = height - this.InnerMargins.Top - tBorderTopWidth - bBorderBottomWidth;
            double heightSplitted = 0;
            double contentHeight = 0;
            int i = 0;
            // The loop stops at the first item that would overflow, so i is that item's index, or
            // Count if every item fits.
            for (i = 0; i < this._content.Count; i++)
            {
                contentHeight = this._content[i].GetContentHeight(columnWidth);
                if (heightSplitted + contentHeight > rowHeight)
                {
                    break;
                }
                heightSplitted += contentHeight;
            }
            // There is no room even for the top margin and borders. The fitting part becomes an
            // empty copy marked as custom structure, and this cell is returned unchanged as the
            // remainder.
            if (rowHeight < 0)
            {
                nextCell = (PdfFlowTableCompositeCell)this.CloneCellEmpty();
                nextCell.HasCustomStructure = true;
                currentCell = this;
            }
            else if (i < this._content.Count)
            {
                // Splits the overflowing item into the remaining space: element 0 is the part that
                // fits and element 1 is the rest; either may be null.
                PdfFlowContent[] splitContents = this._content[i].SplitContent(columnWidth, rowHeight - heightSplitted);
                // When nothing of the very first item fits, the result is handled as in the
                // no-room case.
                if (splitContents[0] == null && i == 0)
                {
                    nextCell = (PdfFlowTableCompositeCell)this.CloneCellEmpty();
                    nextCell.HasCustomStructure = true;
                    currentCell = this;
                }
                else
                {
                    nextCell = (PdfFlowTableCompositeCell)this.CloneCellEmpty();
                    // The fitting piece loses its bottom margin and the remainder loses its top
                    // margin, so no margin appears at the break. Each copy has its own margins
                    // object, so this cell's margins are unchanged.
                    nextCell.InnerMargins.Bottom = 0;
                    currentCell = (PdfFlowTableCompositeCell)this.CloneCellEmpty();
                    currentCell.InnerMargins.Top = 0;
                    for (int j = 0; j < i; j++)
                    {
                        nextCell.Content.Add(this._content[j]);
                    }
                    if (splitContents[0] != null)
                    {
                        nextCell.Content.Add(splitContents[0]);
                    }
                    if (splitContents[1] != null)
                    {
                        currentCell.Content.Add(splitContents[1]);
                    }
                    for (int j = i + 1; j < this._content.Count; j++)
                    {
                        currentCell.Content.Add(this._content[j]);
                    }
                }
            }
            else
            {
                // Everything fits: the first piece is a full copy without a bottom margin, and the
                // remainder is an empty copy.
                nextCell = (PdfFlowTableCompositeCell)this.CloneCell();
                nextCell.InnerMargins.Bottom = 0;
                currentCell = (PdfFlowTableCompositeCell)this.CloneCellEmpty();
            }
            if (nextCell != null)
            {
                // Both pieces keep the original structure element, so they map to one element in
                // the tagged structure.
                nextCell.StructureElement = this.structureElement;
            }
            if (currentCell != null)
            {
                currentCell.StructureElement = this.structureElement;
            }
            return new PdfFlowTableCell[] { nextCell, currentCell };
        }

        internal override void LayoutCell(PdfGraphics graphics, int columnIndex, double x, double y, double width, double height)
        {
            this.RenderCellBackground(graphics, columnIndex, x, y, width, height);
            //get paddings and borders:
            PdfPen tBorderWidth = this.GetCell_BorderTop();
            double tBorderTopWidth = tBorderWidth == null ? 0 : tBorderWidth.Width / 2;
            PdfPen bBorderWidth = this.GetCell_BorderBottom();
            double bBorderBottomWidth = bBorderWidth == null ? 0 : bBorderWidth.Width / 2;
            PdfPen rBorderWidth = this.GetCell_BorderRight();
            double rBorderRightWidth = rBorderWidth == null ? 0 : rBorderWidth.Width / 2;
            PdfPen lBorderWidth = this.GetCell_BorderLeft();
            double lBorderLeftWidth = lBorderWidth == null ? 0 : lBorderWidth.Width / 2;
            //get layout size:
            double columnWidth = width - this.InnerMargins.Left - this.InnerMargins.Right - lBorderLeftWidth - rBorderRightWidth;
            // Unlike the space used by SplitCell, this subtracts both margins along with the half
            // border widths.
            double rowHeight = height - this.InnerMargins.Top - this.InnerMargins.Bottom - tBorderTopWidth - bBorderBottomWidth;
            //draw borders
            this.RenderCellBorders(graphics, tBorderWidth, rBorderWidth, bBorderWidth, lBorderWidth, x, y, width, height);
            //calculate content layout position x:
            double contentPositionX = x + this.InnerMargins.Left + lBorderLeftWidth;
            //calculate content layout position y:
            double contentPositionY = y + this.InnerMargins.Top + tBorderTopWidth;
            // Uses this cell's alignment, with the column fallback from
            // GetCell_VerticalAlign. Centering works from the full measured height. For example, a
            // 100 height with a 60 content height gives a 20 offset, plus the top margin and
            // border.
            PdfGraphicAlign vAligh = this.GetCell_VerticalAlign(columnIndex);
            switch (vAligh)
            {
                case PdfGraphicAlign.Center:
                    contentPositionY = y + (height - this.GetCellHeight(width)) / 2 + this.InnerMargins.Top + tBorderTopWidth;
                    break;
                case PdfGraphicAlign.Far:
                    // Far alignment pushes the content to the bottom. For example, a height of 100
                    // and a content height of 60 give a 40 offset, plus the top margin and border.
                    contentPositionY = y + height - this.GetCellHeight(width) + this.InnerMargins.Top + tBorderTopWidth;
                    break;
            }
            //layout the content
            double contentsTotalHeight = 0;
            // These three rectangles are shared by all items. The first starts at the cell's
            // corner with zero size; the measuring call fills them in, and element 2's width
            // drives horizontal alignment.
            PdfVisualRectangle[] visualRects = new PdfVisualRectangle[] { new PdfVisualRectangle(x, y, 0, 0), new PdfVisualRectangle(), new PdfVisualRectangle() };
            for (int i = 0; i < this._content.Count; i++)
            {
                // x is reset for each item because the alignment step below may have moved it for
                // the previous item.
                contentPositionX = x + this.InnerMargins.Left + lBorderLeftWidth;
                this._content[i].ResetContentLayout();
                // This first call runs without graphics: it measures the item, fills the
                // rectangles and reports a height through contentsTotalHeight.
                int contentPages = this._content[i].RenderContent(contentPositionX, contentPositionY, columnWidth, rowHeight, visualRects, ref contentsTotalHeight);
                // The cell's alignment applies only to items whose own alignment is Near, and it
                // uses the cell's own HorizontalAlign, not the column fallback. For example, with
                // x 10, width 200 and a measured width of 50, Center gives 85 and Far gives 160.
                if (this._content[i].GetContent_HorizontalAlign() == PdfGraphicAlign.Near)
                {
                    PdfGraphicAlign hAligh = this.HorizontalAlign;
                    switch (hAligh)
                    {
                        case PdfGraphicAlign.Center:
                            contentPositionX = x + (width - visualRects[2].Width) / 2;
                            break;
                        case PdfGraphicAlign.Far:
                            contentPositionX = x + width - visualRects[2].Width;
                            break;
                    }
                    // The rectangle lefts are rebased to the new x: element 0 is offset by the
                    // outer margin, element 1 by the outer and inner margins, and element 2 sits
                    // at x.
                    visualRects[0].Left = contentPositionX + this._content[i].OuterMargins.Left;
                    visualRects[1].Left = contentPositionX + this._content[i].OuterMargins.Left + this._content[i].InnerMargins.Left;
                    visualRects[2].Left = contentPositionX;
                }
                this._content[i].RenderContent(graphics, contentPositionX, contentPositionY, columnWidth, rowHeight, visualRects);
                // The next item starts below this one, by the height the measuring call reported.
                contentPositionY += contentsTotalHeight;
            }
        }

        internal override void CustomizeCellStructure(PdfStructureElement parentElement, PdfStructureElement tableElement)
        {
            if (this.structureElement == null)
            {
                this.structureElement = tableElement;
            }
            parentElement.AppendChild(this.structureElement);
            for (int i = 0; i < this._content.Count; i++)
            {
                // After the cell's element is appended, each item attaches its own structure
                // beneath that element.
                this._content[i].CustomizeContentStructure(this.structureElement);
            }
        }
    }
}
