using System;
using System.Data;
using System.Linq;

namespace PriraTor.WebApps.Util.Query
{
    /// <summary>
    ///     A set of extension methods for .NET Core's <see cref="IDataReader"/> objects.
    /// </summary>
    public static class DataReaderExtensions
    {
        /// <summary>
        ///     Reads the result of the <paramref name="reader"/> into a <see cref="DataSet"/>.
        /// </summary>
        /// <param name="reader"><see cref="IDataReader"/> to read into a <see cref="DataSet"/>.</param>
        /// <returns>A full data set containing all fetched results set by <paramref name="reader"/>.</returns>
        public static DataSet ReadDataSet(this IDataReader reader)
        {
            // Each result set becomes one table, in the order the reader returns them. A reader
            // with no rows still adds an empty table for its result set.
            var dataSet = new DataSet();

            do
            {
                dataSet.Tables.Add(reader.ReadTable());
            }
            while (reader.NextResult());

            return dataSet;
        }

        /// <summary>
        ///     Reads the result of the <paramref name="reader"/> into a <see cref="DataTable"/>.
        /// </summary>
        /// <param name="reader"><see cref="IDataReader"/> to read into a <see cref="DataTable"/>.</param>
        /// <returns>A <see cref="DataTable"/> containing all fetched rows from the <paramref name="reader"/>.
        ///          Only fetches the first available results set due to how <see cref="DataTable"/>s work.</returns>
        public static DataTable ReadTable(this IDataReader reader)
        {
            var table = new DataTable();

            // Columns are only created once a first row is read, so a result set with no rows
            // yields a table with no columns at all, not an empty table with a schema.
            if (reader.Read())
            {
                reader.CreateColumns(table);

                // One buffer is reused for every row; Rows.Add copies the values into a new row,
                // so overwriting the buffer on the next pass does not alter rows already added.
                var values = new object[reader.FieldCount];

                do
                {
                    reader.GetValues(values);
                    table.Rows.Add(values);
                } while (reader.Read());
            }

            return table;
        }

        /// <summary>
        ///     Creates all the columns needed for the <paramref name="table"/> based on the
        ///     <paramref name="reader"/>'s fields.
        /// </summary>
        /// <param name="reader"><see cref="IDataReader"/> to get the fetched fields from.</param>
        /// <param name="table"><see cref="DataTable"/> to add all the new columns to.</param>
        private static void CreateColumns(this IDataReader reader, DataTable table)
        {
            // Column names come straight from the reader, so two result columns with the same name
            // make Columns.Add throw.
            for (int i = 0; i != reader.FieldCount; ++i)
            {
                table.Columns.Add(reader.CreateColumn(i));
            }
        }

        /// <summary>
        ///     Creates a <see cref="DataColumn"/> based on the fetched column of the <paramref name="reader"/>
        ///     at the specified <paramref name="fieldIndex"/>.
        /// </summary>
        /// <param name="reader"><see cref="IDataReader"/> to get the fetched field from.</param>
        /// <param name="fieldIndex">Index of the field on the <paramref name="reader"/>.</param>
        /// <returns>A <see cref="DataColumn"/> based on the column in the <paramref name="reader"/>.</returns>
        private static DataColumn CreateColumn(this IDataReader reader, int fieldIndex)
        {
            var fieldName = reader.GetName(fieldIndex);
            var fieldType = reader.GetFieldType(fieldIndex);

            return new DataColumn(fieldName, fieldType);
        }
    }
}
