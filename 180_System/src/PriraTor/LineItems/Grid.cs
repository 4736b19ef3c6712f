/*
 * Stores a rectangular table of T as a list of rows and lets callers read it by row, column or
 * cell and grow it by inserting rows or columns at any position. Every row is kept exactly
 * ColumnCount cells wide. Shorter input is padded with default(T), and longer input first widens
 * or lengthens the whole grid through AddColumns or AddRows. Row-changing methods return the new
 * RowCount and column-changing methods return the new ColumnCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.LineItems
{
    public class Grid<T>
    {
        /// <summary>
        /// Row-major storage: each inner list is one row and must hold exactly ColumnCount cells.
        /// </summary>
        private List<List<T>> _gridRows;

        public Grid()
        {
            _gridRows = new List<List<T>>();
            ColumnCount = 0;
        }

        /// <summary>
        /// Fills every cell with default(T); for example (2, 3) gives three rows of two default
        /// cells each.
        /// </summary>
        public Grid(int columns, int rows) =>
            (_gridRows, ColumnCount) = (Enumerable.Range(0, rows)
                .Select(row => new T[columns].ToList()).ToList(), columns);

        public Grid(IEnumerable<T> row) {
            _gridRows = Enumerable.Repeat(row.ToList(), 1).ToList();
            ColumnCount = _gridRows[0].Count;
        }

        /// <summary>
        /// The width is the length of the longest input row, and shorter rows are padded with
        /// default(T). Rows of length 2 and 3 give ColumnCount 3, with one default appended to the
        /// first row.
        /// </summary>
        public Grid(IEnumerable<IEnumerable<T>> rows)
        {
            ColumnCount = rows.Any() ? rows.Max(row => row.Count()) : 0;
            _gridRows = rows
                .Select(row => row.Concat(new T[ColumnCount - row.Count()]).ToList()).ToList();
        }

        /// <summary>
        /// Returns the stored row list itself, while Column builds a new list; Columns is evaluated
        /// only when enumerated.
        /// </summary>
        public IEnumerable<T> Row(int row_index) =>
            _gridRows[row_index];

        public IEnumerable<T> Column(int column_index) =>
            _gridRows.Select(row => row[column_index]).ToList();

        /// <summary>
        /// Takes the column first and then the row, the reverse of the storage layout.
        /// </summary>
        public T this[int column_index, int row_index] {
            get => _gridRows[row_index][column_index];
            set => _gridRows[row_index][column_index] = value;
        }

        public IEnumerable<IEnumerable<T>> Rows => _gridRows;
        public IEnumerable<T> Cells => _gridRows.SelectMany(row => row);
        public IEnumerable<IEnumerable<T>> Columns => Enumerable.Range(0, ColumnCount).Select(column => 
                Enumerable.Range(0, RowCount).Select(row => _gridRows[row][column]));

        public int RowCount => _gridRows.Count;
        public int ColumnCount { get; private set; }

        public int AddRow() =>
            InsertRows(RowCount, 1);

        public int AddRows(int count = 1) =>
            InsertRows(RowCount, count);

        public int AddRow(IEnumerable<T> row) =>
            InsertRow(RowCount, row);

        public int AddRows(IEnumerable<IEnumerable<T>> rows) =>
            InsertRows(RowCount, rows);

        public int InsertRow(int insert_at) =>
            InsertRows(insert_at, 1);

        /// <summary>
        /// New rows are ColumnCount wide and filled with default(T); an insert_at equal to RowCount
        /// appends them.
        /// </summary>
        public int InsertRows(int insert_at, int count = 1)
        {
            if (count == 0)
                return RowCount;

            _gridRows.InsertRange(insert_at, Enumerable.Range(0, count).Select(_ => new T[ColumnCount].ToList()));
            return RowCount;
        }

        public int InsertRow(int insert_at, IEnumerable<T> row)
        {
            // A positive value means the row is wider than the grid. With ColumnCount 3 and a
            // 5-cell row, AddColumns(2) first widens every existing row, and the row is then
            // inserted unpadded. A negative value pads the row with defaults.
            int column_padding = row.Count() - ColumnCount;

            if (column_padding == 0) {
                _gridRows.Insert(insert_at, row.ToList());
            } else if (column_padding > 0) {
                AddColumns(column_padding);
                _gridRows.Insert(insert_at, row.ToList());
            } else {
                _gridRows.Insert(insert_at, row.Concat(new T[-column_padding]).ToList());
            }
            return RowCount;
        }

        public int InsertRows(int insert_at, IEnumerable<IEnumerable<T>> rows)
        {
            if (!rows.Any())
                return RowCount;

            // Widens the grid to the longest incoming row before padding, so the padding length
            // below is never negative.
            AddColumns(Math.Max(rows.Max(row => row.Count()) - ColumnCount, 0));

            _gridRows.InsertRange(insert_at, rows.Select(row =>
                row.Concat(new T[ColumnCount - row.Count()]).ToList()));

            return RowCount;
        }

        public int AddColumn() =>
            InsertColumns(ColumnCount, 1);

        public int AddColumns(int count = 1) =>
            InsertColumns(ColumnCount, count);

        public int AddColumn(IEnumerable<T> column) =>
            InsertColumn(ColumnCount, column);

        public int AddColumns(IEnumerable<IEnumerable<T>> columns) =>
            InsertColumns(ColumnCount, columns);

        public int InsertColumn(int insert_at) =>
            InsertColumns(insert_at, 1);

        public int InsertColumns(int insert_at, int count = 1)
        {
            if (count == 0)
                return ColumnCount;

            // With no rows this only raises ColumnCount, and rows added later take the new width.
            foreach (var row in _gridRows)
                row.InsertRange(insert_at, new T[count]);

            ColumnCount += count;
            return ColumnCount;
        }

        public int InsertColumn(int insert_at, IEnumerable<T> column)
        {
            // A column taller than the grid first appends default-filled rows at the bottom, and a
            // shorter column is padded with defaults. For example, RowCount 2 and a 4-cell column
            // give RowCount 4.
            AddRows(Math.Max(column.Count() - RowCount, 0));

            var column_padded = column.Concat(new T[RowCount - column.Count()]).ToList();
            foreach (int index in Enumerable.Range(0, RowCount))
                _gridRows[index].Insert(insert_at, column_padded[index]);

            ++ColumnCount;
            return ColumnCount;
        }

        public int InsertColumns(int insert_at, IEnumerable<IEnumerable<T>> columns)
        {
            if (!columns.Any())
                return ColumnCount;

            // Grows the grid once to fit the tallest column, then inserts each column in turn.
            // insert_at advances after each one, so the columns keep their given left-to-right
            // order.
            AddRows(Math.Max(columns.Max(column => column.Count()) - RowCount, 0));

            foreach (var column in columns) {
                InsertColumn(insert_at, column);
                ++insert_at;
            }

            return ColumnCount;
        }

        /// <summary>
        /// Leaves the same state as the parameterless constructor.
        /// </summary>
        public void Clear()
        {
            _gridRows.Clear();
            ColumnCount = 0;
        }
    }
}
