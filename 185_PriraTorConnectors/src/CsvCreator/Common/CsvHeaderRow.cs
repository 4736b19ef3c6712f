/*
 * Holds a header line's cells and line number; SortedItems builds a new list ordered by ColumnNo
 * and leaves Items unchanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.CsvCreator.Common;

internal class CsvHeaderRow
{
    public List<CsvHeaderValue> Items { get; } = new();

    public int LineNo { get; set; }

    public List<CsvHeaderValue> SortedItems => this.Items.OrderBy(i => i.ColumnNo).ToList();
}
