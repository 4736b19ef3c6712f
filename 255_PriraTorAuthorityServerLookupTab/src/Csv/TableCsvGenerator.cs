// Written for the build: TablesController.GetTableCSV writes a lookup table as CSV, one header
// line of column names and one line per row; each value is quoted, with inner quotes doubled.
using System.Text;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.Data;

namespace PriraTor.AuthorityServer.LookupTables
{
    public class TableCsvGenerator
    {
        public string GetTableCSV(TableData table_data)
        {
            var columns = table_data.Info.Columns.Select(c => c.ColumnName).ToList();
            var csv = new StringBuilder();
            csv.AppendLine(string.Join(",", columns.Select(Quote)));

            foreach (var row in table_data.Rows)
            {
                var values = columns.Select(column => row.Data.FirstOrDefault(d => d.ColumnName == column)?.Value);
                csv.AppendLine(string.Join(",", values.Select(Quote)));
            }
            return csv.ToString();
        }

        private static string Quote(string value) => DataTableTextConverter.SurroundWithQuotes(value);
    }
}
