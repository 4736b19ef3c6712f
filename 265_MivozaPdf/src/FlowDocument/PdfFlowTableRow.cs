using System;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represents a row in a table flow element.
    /// </summary>
    public class PdfFlowTableRow
    {
        protected LogicalStructure.PdfStructureElement structureElement;
        private PdfFlowTableContent table;
        private PdfFlowTableCellCollection cells;
        private PdfBrush background;
        private double minHeight;
        private bool enableRowSplit;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFlowTableRow"/> class.
        /// </summary>
        public PdfFlowTableRow()
        {
            cells = new PdfFlowTableCellCollection(this);
            enableRowSplit = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFlowTableRow"/> class with the specified cell contents.
        /// </summary>
        /// <param name="cellContents">The cell contents.</param>
        public PdfFlowTableRow(params object[] cellContents)
            : this()
        {
            if (cellContents != null)
            {
                for (int index = 0; index < cellContents.Length; index++)
                {
                    // Null entries are skipped rather than added as empty cells, so later values
                    // shift left into their place.
                    if (cellContents[index] != null)
                    {
                        cells.Add(new PdfFlowTableStringCell(cellContents[index].ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the structure element.
        /// </summary>
        /// <value>The structure element.</value>
        public Mivoza.Pdf.LogicalStructure.PdfStructureElement StructureElement
        {
            get { return structureElement; }
            set
            {
                structureElement = value;
            }
        }


        /// <summary>
        /// True when any non-null cell in the row reports AttachCommand.
        /// </summary>
        internal bool SortGroup
        {
            get
            {
                bool result = false;
                for (int index = 0; index < cells.Count; index++)
                {
                    if (cells[index] != null)
                    {
                        result = result || cells[index].AttachCommand;
                    }
                }
                return result;
            }

        }

        /// <summary>
        /// Gets or sets the table.
        /// </summary>
        /// <value>The table.</value>
        public PdfFlowTableContent Table
        {
            get { return table; }
            internal set { table = value; }
        }

        /// <summary>
        /// Gets the cells of this row.
        /// </summary>
        /// <value>The cells.</value>
        public PdfFlowTableCellCollection Cells
        {
            get { return cells; }
        }

        /// <summary>
        /// Gets or sets the row background brush.
        /// </summary>
        /// <value>The background brush.</value>
        public PdfBrush Background
        {
            get { return background; }
            set { background = value; }
        }

        /// <summary>
        /// Gets or sets the minimum height of the row.
        /// </summary>
        /// <value>The minimum height of the row.</value>
        /// <exception cref="System.ArgumentOutOfRangeException">MinHeight</exception>
        public double MinHeight
        {
            get
            {
                // A value of 0 means not set, so the table's MinRowHeight is used; without a table
                // the result is 0.
                if (minHeight > 0)
                {
                    return minHeight;
                }
                if (table != null)
                {
                    return table.MinRowHeight;
                }

                return minHeight;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("MinHeight");
                }
                minHeight = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether this row could be wrapped across pages.
        /// </summary>
        /// <value><c>true</c> if this row could be wrapped across pages; otherwise, <c>false</c>.</value>
        public bool EnableRowSplit
        {
            get { return enableRowSplit; }
            set { enableRowSplit = value; }
        }

        /// <summary>
        /// Copies the row with a copy of each cell; null cells stay null so the column positions
        /// are kept. The copy has no table and no structure element.
        /// </summary>
        internal virtual PdfFlowTableRow CopyRow()
        {
            PdfFlowTableRow rowItem = new PdfFlowTableRow();
            rowItem.EnableRowSplit = enableRowSplit;
            // The raw field is copied, not the property, so a copy that has no explicit value
            // still falls back to its own table's value.
            rowItem.MinHeight = minHeight;
            rowItem.Background = background;

            for (int cellIndex = 0; cellIndex < cells.Count; cellIndex++)
            {
                if (cells[cellIndex] != null)
                {
                    rowItem.Cells.Add(cells[cellIndex].AddWindow());
                }
                else
                {
                    rowItem.Cells.Add((PdfFlowTableCell)null);
                }
            }

            return rowItem;
        }

        /// <summary>
        /// Creates a TR element on first use and reuses it afterwards; parentElement must not be
        /// null.
        /// </summary>
        internal void  GetOrCreateStructureElement(LogicalStructure.PdfStructureElement parentElement)
        {
            if (structureElement == null)
            {
                structureElement = new LogicalStructure.PdfStructureElement("TR");
            }

            parentElement.AppendChild(structureElement);
        }
    }
}
