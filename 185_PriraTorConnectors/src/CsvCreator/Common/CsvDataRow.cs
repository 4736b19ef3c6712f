/*
 * Holds one CSV data line's values and line number; SortedItems returns a new list ordered by
 * ColumnNo.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.CsvCreator.Common;

internal class CsvDataRow
{
    public List<CsvDataValue> Items { get; } = new();

    public int LineNo { get; set; }

    public List<CsvDataValue> SortedItems => this.Items.OrderBy(i => i.ColumnNo).ToList();
}
