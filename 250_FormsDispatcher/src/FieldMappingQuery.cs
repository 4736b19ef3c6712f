/*
 * Resolves the value that one field mapping yields for a CSV row: nothing, the mapping's static
 * text, or the named column's cell as a string.
 */
using Forms_Dispatcher.UI.Wpf.Main;
using System.Data;

namespace Forms_Dispatcher
{
    internal class FieldMappingQuery
    {
        public string? QueryValue(MappingViewModel mapping, DataRow? row = null)
        {
            string? value;

            // A mapping with no selected source, or with an unknown type, falls to default and
            // yields null, the same as Ignore.
            switch (mapping.SelectedSource?.Type)
            {
                case MappingSourceTypes.Ignore:
                    value = null;
                    break;

                case MappingSourceTypes.StaticValue:
                    value = mapping.StaticValue;
                    break;

                case MappingSourceTypes.CsvColumn:
                    value = GetColumnValueFromCsvRowOrNull(mapping.SelectedSource.CsvColumnName, row);
                    break;

                default:
                    value = null;
                    break;
            }

            return value;
        }

        private string? GetColumnValueFromCsvRowOrNull(string? columnName, DataRow? row = null)
        {
            // A null row, an empty name or an absent column gives null instead of an exception; a
            // DBNull cell gives an empty string.
            if (row != null && !string.IsNullOrEmpty(columnName) && row.Table.Columns.Contains(columnName))
            {
                return row[columnName]?.ToString();
            }

            return null;
        }
    }
}
