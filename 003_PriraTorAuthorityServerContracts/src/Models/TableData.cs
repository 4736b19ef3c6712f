/*
 * Represents a table as metadata plus rows. Each row has an integer ID and a list of column name
 * and value strings.
 */
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class TableData
    {
        /// <summary>
        /// Unlike Rows, Info has no initialiser and starts null.
        /// </summary>
        public TableMetadata Info { get; set; }
        public IList<TableRow> Rows { get; set; } = new List<TableRow>();
    }

    public class TableDataValue
    {
        public string ColumnName { get; set; }
        public string Value { get; set; }
    }

    public class TableRow
    {
        public int RowID { get; set; }
        public List<TableDataValue> Data { get; set; } = new List<TableDataValue>();
    }
}
