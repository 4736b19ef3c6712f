/*
 * Holds one grid row as a list of cells: the first ocr_columns cells are OCR cells, and the rest
 * are Header cells in header rows or Computed cells otherwise. Copy clones each cell with the
 * handler it is given.
 */
using PriraTor.LineItems;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Core.LineItems
{
    internal class GridProcessingRow
	{
		public GridProcessingRow(int ocr_columns, int static_columns, bool is_header, CellChangedHandler computed_value_changed)
		{
			IsHeader = is_header;
			Ignore = IgnoredStates.None;
			Include = true;

			Cells = new List<GridProcessingCell>(ocr_columns + static_columns + 5);

			for (int i = 0; i < ocr_columns + static_columns; i++)
			{
				GridCellTypes cell_type;
				// For example, with 3 OCR and 2 static columns, indices 0 to 2 are OCR cells and
				// indices 3 and 4 are Computed or Header cells.
				if (i < ocr_columns)
				{
					cell_type = GridCellTypes.OCR;
				}
				else
				{
					cell_type = is_header ? GridCellTypes.Header : GridCellTypes.Computed;
				}

				Cells.Add(new GridProcessingCell(cell_type, computed_value_changed));
			}
		}

		public List<GridProcessingCell> Cells { get; private set; }
		public bool IsHeader { get; set; }
		public IgnoredStates Ignore { get; set; }
		public bool Include { get; set; }


		public GridProcessingRow Copy(CellChangedHandler new_computed_value_changed)
		{
			var new_class = (GridProcessingRow)MemberwiseClone();

			new_class.Cells = Cells.Select(cell => cell.Copy(new_computed_value_changed)).ToList();

			return new_class;
		}
	}
}
