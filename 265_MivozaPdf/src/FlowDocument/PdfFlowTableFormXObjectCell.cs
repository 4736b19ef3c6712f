/*
 * Works out the on-page size of a Form XObject placed in a flow table cell, reports the height the
 * cell needs, splits the cell across a page break, and draws and tags the XObject. GetCellHeight
 * computes the size through CalculateFormXObjectSize and caches it in formXObjectSize. LayoutCell
 * does not recompute the size; it draws with the size from the last GetCellHeight call, so height
 * measurement must come before layout. When the cell has a structure element, LayoutCell adds a
 * Figure child with a BBox attribute to it.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represents a cell for stream objects.
    /// </summary>
    public partial class PdfFlowTableFormXObjectCell : PdfFlowTableCell
    {
        /// <summary>
        /// XObject drawn in the cell. When it is null, LayoutCell stops after InsertCondition and
        /// UpdateContext. CalculateFormXObjectSize then only sets a size if both explicit
        /// dimensions are positive.
        /// </summary>
        private PdfFormXObject content;
        /// <summary>
        /// Requested width. Zero means unset; the width is then derived from the content's aspect
        /// ratio or from the available width.
        /// </summary>
        private double formXObjectWidth;
        private double formXObjectHeight;
        /// <summary>
        /// Size computed by CalculateFormXObjectSize and shared by GetCellHeight and LayoutCell.
        /// </summary>
        private PdfSize formXObjectSize;
        /// <summary>
        /// Cell width that formXObjectSize was last computed for. It starts at 0, so a first call
        /// with width 0 computes nothing.
        /// </summary>
        private double widthForFormXObjectSize;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFlowTableFormXObjectCell"/> class.
        /// </summary>
        public PdfFlowTableFormXObjectCell()
            : this((PdfFormXObject)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFlowTableFormXObjectCell"/> class with the specified stream object.
        /// </summary>
        /// <param name="content">The stream object.</param>
        public PdfFlowTableFormXObjectCell(PdfFormXObject content)
        {
            this.content = content;
            formXObjectSize = new PdfSize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFlowTableFormXObjectCell"/> class with the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        public PdfFlowTableFormXObjectCell(PdfFlowTableFormXObjectCell source)
        {
            // The explicit sizes are copied, but the computed size and its cached width are not.
            // The copy therefore recomputes on its first GetCellHeight call with a nonzero width.
            content = source.content;
            formXObjectWidth = source.formXObjectWidth;
            formXObjectHeight = source.formXObjectHeight;

            Background = source.Background;
            // The copy gets its own margins object, so SplitCell can zero the copy's top or bottom
            // margin without touching this cell's margins.
            InnerMargins = new PdfFlowContentMargins(source.InnerMargins);

            if (source.Borders != null)
            {
                Borders = new PdfFlowContentBorders(source.Borders);
                DetachPlugin = source.DetachPlugin;
            }

            HorizontalAlign = source.HorizontalAlign;

            ShowToolbox = false;

            VerticalAlign = source.VerticalAlign;

            ExtractEmulator = false; //should be fitted

            // Starts from an empty size instead of the source's computed size.
            formXObjectSize = new PdfSize();

            ColSpan = source.ColSpan;
            RowSpan = source.RowSpan;
        }

        /// <summary>
        /// Returns false for this cell type; LayoutCell attaches its own Figure element to the
        /// cell's structure element.
        /// </summary>
        internal override bool UsesDefaultStructure
        {
            get { return false; }
        }


        /// <summary>
        /// Gets or sets the stream object.
        /// </summary>
        /// <value>The stream object.</value>
        public PdfFormXObject Content
        {
            get { return content; }
            set { content = value; }
        }

        /// <summary>
        /// Gets or sets the width of the stream object.
        /// </summary>
        /// <value>The width of the stream object.</value>
        /// <exception cref="System.ArgumentOutOfRangeException">FormXObjectWidth</exception>
        public double FormXObjectWidth
        {
            get { return formXObjectWidth; }
            set
            {
                // Negative values are rejected, and zero is accepted as unset.
                if (value < 0)
                {
                    throw new System.ArgumentOutOfRangeException("FormXObjectWidth");
                }
                formXObjectWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the height of the stream object.
        /// </summary>
        /// <value>The height of the stream object.</value>
        /// <exception cref="System.ArgumentOutOfRangeException">FormXObjectHeight</exception>
        public double FormXObjectHeight
        {
            get { return formXObjectHeight; }
            set
            {
                if (value < 0)
                {
                    throw new System.ArgumentOutOfRangeException("FormXObjectHeight");
                }
                formXObjectHeight = value;
            }
        }

        /// <summary>
        /// Fits the XObject into the width left after the inner margins and half of the left and
        /// right pen widths. Example: width 200, margins 5 and 5, pens 2 and 2 give an available
        /// width of 188. With content 400x200 (ratio 2): width only 100 gives 100x50; height only
        /// 120 gives 240 wide, clamped to 188x94; neither set gives 188x94.
        /// </summary>
        private void CalculateFormXObjectSize(double width, double leftWidth, double rightWidth)
        {
            // The result depends only on the width, so the same width reuses the cached size.
            if (width != widthForFormXObjectSize)
            {
                widthForFormXObjectSize = width;
                double availableWidth = width - InnerMargins.Left - InnerMargins.Right - leftWidth - rightWidth;

                // When both sizes are given, only the width is clamped and the height is kept. For
                // example, 300x50 becomes 188x50 and does not keep the aspect ratio.
                if (formXObjectWidth > 0 && formXObjectHeight > 0)
                {
                    formXObjectSize = new PdfSize(formXObjectWidth > availableWidth ? availableWidth : formXObjectWidth, formXObjectHeight);
                }
                else if (content != null)
                {
                    // The ratio comes from the content's own dimensions.
                    double aspectRatio = content.Width / content.Height;

                    if (formXObjectWidth > 0)
                    {
                        formXObjectSize = new PdfSize(formXObjectWidth > availableWidth ? availableWidth : formXObjectWidth, 0);
                        formXObjectSize.Height = formXObjectSize.Width / aspectRatio;
                    }
                    else if (formXObjectHeight > 0)
                    {
                        // The size is first derived from the height. If it is too wide, the width
                        // is clamped and the height is scaled down to keep the ratio.
                        formXObjectSize = new PdfSize(formXObjectHeight * aspectRatio, formXObjectHeight);
                        if (formXObjectSize.Width > availableWidth)
                        {
                            formXObjectSize.Width = availableWidth;
                            formXObjectSize.Height = formXObjectSize.Width / aspectRatio;
                        }
                    }
                    else
                    {
                        // With no explicit size, the XObject fills the available width.
                        formXObjectSize = new PdfSize(availableWidth, availableWidth / aspectRatio);
                    }
                }
            }
        }

        internal override PdfFlowTableCell CloneCell()
        {
            return new PdfFlowTableFormXObjectCell(this);
        }

        /// <summary>
        /// The copy comes from AddWindow and has its content reference cleared, so it draws no
        /// XObject.
        /// </summary>
        internal override PdfFlowTableCell CloneCellEmpty()
        {
            var cell = AddWindow() as PdfFlowTableFormXObjectCell;
            cell.content = null;
            return cell;
        }

        /// <summary>
        /// The result is cached per width through widthForCellHeight, which also stores the
        /// computed XObject size for LayoutCell.
        /// </summary>
        internal override double GetCellHeight(double width)
        {
            if (widthForCellHeight != width)
            {
                widthForCellHeight = width;

                cellHeight = 0;

                PdfPen topPen = DisableMenuItem();
                // Only half of each border pen's width is counted inside the cell.
                double topWidth = topPen != null ? topPen.Width / 2 : 0;

                PdfPen rightPen = HidePackage();
                double rightWidth = rightPen != null ? rightPen.Width / 2 : 0;

                PdfPen bottomPen = OpenStore();
                double bottomWidth = bottomPen != null ? bottomPen.Width / 2 : 0;

                PdfPen leftPen = SaveSolution();
                double leftWidth = leftPen != null ? leftPen.Width / 2 : 0;

                CalculateFormXObjectSize(width, leftWidth, rightWidth);

                // Example: XObject height 94, margins 5 and 5, top and bottom pens 1 wide gives 94
                // + 10 + 0.5 + 0.5 = 105.
                cellHeight = formXObjectSize.Height + InnerMargins.Top + InnerMargins.Bottom + topWidth + bottomWidth;
            }

            return cellHeight;
        }

        /// <summary>
        /// Always returns two copies of this cell. Exactly one of them keeps the XObject, and the
        /// other gets null content and QuoteDeployment set. The top piece loses its bottom margin,
        /// and the bottom piece loses its top margin.
        /// </summary>
        internal override PdfFlowTableCell[] SplitCell(double width, double height)
        {
            PdfFlowTableFormXObjectCell topLeftCell = null;
            PdfFlowTableFormXObjectCell bottomRightCell = this;

            // If the measured value for this width is below the space left on the page, the
            // XObject goes in the top piece; otherwise it moves whole to the bottom piece.
            // Example: 80 against 100 keeps it on top, and 120 against 100 moves it down.
            if (SplitDockingPane(width) < height)
            {
                topLeftCell = new PdfFlowTableFormXObjectCell(this);
                topLeftCell.InnerMargins.Bottom = 0;
                topLeftCell.ColSpan = ColSpan;
                topLeftCell.RowSpan = RowSpan;

                bottomRightCell = new PdfFlowTableFormXObjectCell(this);
                bottomRightCell.content = null;
                bottomRightCell.InnerMargins.Top = 0;
                bottomRightCell.ColSpan = ColSpan;
                bottomRightCell.RowSpan = RowSpan;
                bottomRightCell.QuoteDeployment = true;
            }
            else
            {
                topLeftCell = new PdfFlowTableFormXObjectCell(this);
                topLeftCell.content = null;
                topLeftCell.InnerMargins.Bottom = 0;
                topLeftCell.ColSpan = ColSpan;
                topLeftCell.RowSpan = RowSpan;
                topLeftCell.QuoteDeployment = true;

                bottomRightCell = new PdfFlowTableFormXObjectCell(this);
                bottomRightCell.InnerMargins.Top = 0;
                bottomRightCell.ColSpan = ColSpan;
                bottomRightCell.RowSpan = RowSpan;
            }

            if (topLeftCell != null)
            {
                // Both pieces share this cell's structure element, so both pieces tag into the
                // same element.
                topLeftCell.StructureElement = structureElement;
            }

            if (bottomRightCell != null)
            {
                bottomRightCell.StructureElement = structureElement;
            }

            return new PdfFlowTableCell[] { topLeftCell, bottomRightCell };
        }

        /// <summary>
        /// Draws the XObject at the size cached by GetCellHeight. The default position is the
        /// top-left corner inside the margins and half the pen widths.
        /// </summary>
        internal override void LayoutCell(PdfGraphics graphics, int index, double left, double top, double width, double height)
        {
            InsertCondition(graphics, index, left, top, width, height);

            PdfPen topPen = DisableMenuItem();
            double topWidth = topPen != null ? topPen.Width / 2 : 0;
            PdfPen rightPen = HidePackage();
            double rightWidth = rightPen != null ? rightPen.Width / 2 : 0;
            PdfPen bottomPen = OpenStore();
            double bottomWidth = bottomPen != null ? bottomPen.Width / 2 : 0;
            PdfPen leftPen = SaveSolution();
            double leftWidth = leftPen != null ? leftPen.Width / 2 : 0;

            UpdateContext(graphics, topPen, rightPen, bottomPen, leftPen, left, top, width, height);

            if (content != null)
            {
                double x = left + InnerMargins.Left + leftWidth;
                double y = top + InnerMargins.Top + topWidth;
                PdfGraphicAlign horizontalAlign = DisconnectPciture(index);
                switch (horizontalAlign)
                {
                    case PdfGraphicAlign.Center:
                        // Centering uses the full cell width and ignores margins and pens.
                        // Example: left 10, width 100, XObject width 40 gives x = 10 + 50 − 20 =
                        // 40.
                        x = left + width / 2 - formXObjectSize.Width / 2;
                        break;
                    case PdfGraphicAlign.Far:
                        x = left + width - InnerMargins.Right - rightWidth - formXObjectSize.Width;
                        break;
                }

                PdfGraphicAlign verticalAlign = ToggleFunction(index);
                switch (verticalAlign)
                {
                    case PdfGraphicAlign.Center:
                        y = top + height / 2 - formXObjectSize.Height / 2;
                        break;
                    case PdfGraphicAlign.Far:
                        // Far alignment puts the XObject against the bottom margin and half the
                        // bottom pen width.
                        y = top + height - InnerMargins.Bottom - bottomWidth - formXObjectSize.Height;
                        break;
                }

                PdfStructureElement figureElement = null;

                // Tagging happens only when the cell has a structure element. The XObject's own
                // element is reused if it has one; otherwise a new Figure element is created and
                // opened on the graphics.
                if (structureElement != null)
                {
                    if (content.StructureElement != null)
                    {
                        figureElement = content.StructureElement;
                    }
                    else
                    {
                        figureElement = new PdfStructureElement("Figure");
                        figureElement.ActualText = "Form XObject";
                        figureElement.AlternateDescription = "Form XObject";
                        graphics.BeginStructureElement(figureElement);
                    }

                    structureElement.AppendChild(figureElement);
                }

                // Draws the XObject with the computed size rather than its natural size.
                graphics.DrawFormXObject(content, x, y, formXObjectSize.Width, formXObjectSize.Height);

                if (figureElement != null)
                {
                    var page = graphics.DisconnectOutline as PdfPage;
                    if (page != null)
                    {
                        // The drawn rectangle is converted to page coordinates and stored as the
                        // Figure's BBox attribute. This is only done when the graphics target is a
                        // PdfPage.
                        PdfStandardRectangle boundingBox = page.ConvertVisualRectangleToStandardRectangle(new PdfVisualRectangle(x, y, formXObjectSize.Width, formXObjectSize.Height));
                        PdfStructureElementAttribute attribute = new PdfStructureElementAttribute();
                        attribute.CosDictionary[PdfNames.BBox] = boundingBox.SortCommand;
                        if (figureElement.Attributes == null)
                        {
                            figureElement.Attributes = new PdfStructureElementAttributeCollection();
                        }
                        figureElement.Attributes.Add(attribute);
                    }

                    // Closes only the element that was opened above, keeping BeginStructureElement
                    // and EndStructureElement paired.
                    if (content.StructureElement == null)
                    {
                        graphics.EndStructureElement();
                    }
                }
            }
        }
    }
}
