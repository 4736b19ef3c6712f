using System.Collections.ObjectModel;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represent a collection of rows in a table flow element.
    /// </summary>
    public class PdfFlowTableRowCollection : Collection<PdfFlowTableRow>
    {
        private PdfFlowTableContent table;

        /// <summary>
        /// Every row added through this collection is given this table, so the row's MinHeight can
        /// fall back to the table value.
        /// </summary>
        internal PdfFlowTableRowCollection(PdfFlowTableContent table)
        {
            this.table = table;
        }

        /// <summary>
        /// Inserts an item into the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="newItem">The object to insert.</param>
        protected override void InsertItem(int index, PdfFlowTableRow newItem)
        {
            // A null row throws here, because the collection sets its table before inserting it.
            newItem.Table = table;
            base.InsertItem(index, newItem);
        }

        /// <summary>
        /// Sets the item at the specified index to the specified value.
        /// </summary>
        /// <param name="index">The zero-based index of the item to replace.</param>
        /// <param name="newItem">The new value for the item at the specified index.</param>
        protected override void SetItem(int index, PdfFlowTableRow newItem)
        {
            newItem.Table = table;
            // The row being replaced keeps its Table reference.
            base.SetItem(index, newItem);
        }

        /// <summary>
        /// Removes the item at the specified index of the collection.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        protected override void RemoveItem(int index)
        {
            this[index].Table = null;
            base.RemoveItem(index);
        }

        /// <summary>
        /// Removes all items from the collection.
        /// </summary>
        protected override void ClearItems()
        {
            // Cleared rows keep their Table reference, unlike rows removed one at a time.
            base.ClearItems();
        }

        /// <summary>
        /// Adds a new row to this collection of rows.
        /// </summary>
        /// <returns></returns>
        public PdfFlowTableRow Add()
        {
            PdfFlowTableRow row = new PdfFlowTableRow();
            row.Table = table;
            base.Add(row);
            return row;
        }


        /// <summary>
        /// Adds a new row with the specified cells contents.
        /// </summary>
        /// <param name="cellContents">The cell contents.</param>
        /// <returns></returns>
        public PdfFlowTableRow AddRowWithCells(params object[] cellContents)
        {
            // Add already sets Table and adds the row, so the cells below are added to a row that
            // is already in the table.
            PdfFlowTableRow row = Add();
            if (cellContents != null)
            {

                // If the table's default cell has a matching type, the table creates the cell,
                // presumably with that default cell's formatting. Otherwise a plain cell of the
                // matching type is created. table must not be null here.
                bool stringDefaultCell = table.DefaultCell is PdfFlowTableStringCell;
                bool imageDefaultCell = table.DefaultCell is PdfFlowTableImageCell;
                bool formXObjectDefaultCell = table.DefaultCell is PdfFlowTableFormXObjectCell;


                for (int index = 0; index < cellContents.Length; index++)
                {
                    if (cellContents[index] == null)
                    {
                        // Unlike the row constructor, a null value gets an empty string cell, so
                        // the column positions are kept.
                        row.Cells.Add(new PdfFlowTableStringCell());
                    }
                    else if (cellContents[index] is PdfImage)
                    {
                        if (imageDefaultCell)
                        {
                            row.Cells.Add(table.CreateCell(cellContents[index]));
                        }
                        else
                        {
                            row.Cells.Add(new PdfFlowTableImageCell((PdfImage)cellContents[index]));
                        }
                    }
                    else if (cellContents[index] is PdfFormXObject)
                    {
                        if (formXObjectDefaultCell)
                        {
                            row.Cells.Add(table.CreateCell(cellContents[index]));
                        }
                        else
                        {
                            row.Cells.Add(new PdfFlowTableFormXObjectCell((PdfFormXObject)cellContents[index]));
                        }
                    }
                    else if (cellContents[index] is PdfFlowTableCell)
                    {
                        // A ready-made cell is added as it is, not copied.
                        row.Cells.Add(cellContents[index] as PdfFlowTableCell);
                    }
                    else if (cellContents[index] is PdfFlowContent)
                    {
                        PdfFlowTableCompositeCell compositeCell = new PdfFlowTableCompositeCell();
                        compositeCell.Content.Add(cellContents[index] as PdfFlowContent);
                        row.Cells.Add(compositeCell);
                    }
                    else
                    {
                        if (stringDefaultCell)
                        {
                            row.Cells.Add(table.CreateCell(cellContents[index]));
                        }
                        else
                        {
                            // Any other value becomes a string cell with the text from its
                            // ToString.
                            row.Cells.Add(new PdfFlowTableStringCell(cellContents[index].ToString()));
                        }
                    }
                }
            }

            return row;
        }
    }
}
