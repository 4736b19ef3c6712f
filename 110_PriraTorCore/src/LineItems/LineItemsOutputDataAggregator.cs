/*
 * Collapses rows of string cells into one row per group, where a group is the set of rows whose
 * group-by columns match regardless of case. Aggregate builds a key for each row, groups the rows
 * with LINQ and hands each group to AggregateRowGrouping. That method walks the configured columns
 * in order and reduces each column's values through AggregateColumn. Numeric methods parse the
 * strings, take an integer or decimal path by the column's format type, and format the result back
 * to text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Text.Formatting;

namespace PriraTor.Core.LineItems
{
    public class LineItemsOutputDataAggregator
    {
        /// <summary>
        /// Its Columns list sets both each cell's index in an input row and the order of cells in
        /// every output row.
        /// </summary>
        private readonly GridOutputDocumentConfiguration _outputDocument;

        public LineItemsOutputDataAggregator(GridOutputDocumentConfiguration output_document)
        {
            _outputDocument = output_document;
        }

        public IEnumerable<IEnumerable<string>> Aggregate(IEnumerable<IEnumerable<string>> rows)
        {
            // Positions of the group-by columns, used to pick the key cells from each row.
            int[] group_by_indexes = _outputDocument.Columns.IndexesWhere(c => c.AggregateMethod == GridAggregateMethods.GroupBy).ToArray();
            // Groups come out in the order their first row appears; with no group-by columns every
            // row shares one key, so the whole input becomes one row. For example, rows ["A","2"]
            // and ["a","3"], with column 0 GroupBy and column 1 an integer Sum, share key "a" and
            // yield ["A","5"].
            return rows
                .Select(r => new { Key = CreateGroupingKey(r), Values = r.ToArray() })
                .GroupBy(vk => vk.Key, r => r.Values)
                .Select(kr => AggregateRowGrouping(kr.Select(r => r)));

            // Lowercasing makes grouping case-insensitive, and the NUL separator keeps cell
            // boundaries distinct, so ["ab","c"] and ["a","bc"] get different keys.
            String CreateGroupingKey(IEnumerable<string> row) => string.Join('\0', row.TakeValuesAt(group_by_indexes).Select(v => v.ToLower()));
        }

        private IEnumerable<string> AggregateRowGrouping(IEnumerable<IList<string>> row_group)
        {
            IList<string>[] rows = row_group.ToArray();

            // The lambda below captures this shared index, so each column's values must be fully
            // read inside AggregateColumn before the loop advances, and every branch there reads
            // them at once. Rows shorter than the column list fail on the indexer.
            int index = -1;
            foreach (var column in _outputDocument.Columns)
            {
                index++;
                yield return AggregateColumn(
                    rows.Select(r => r[index]),
                    column);
            }
        }

        private static string AggregateColumn(IEnumerable<string> values, GridOutputColumnConfiguration column)
        {
            switch (column.AggregateMethod)
            {
                case GridAggregateMethods.None:
                case GridAggregateMethods.GroupBy:
                case GridAggregateMethods.First:
                    // Group-by cells differ at most in case within a group, so the first row's
                    // text, with its casing, stands for the whole group.
                    return values.First();

                case GridAggregateMethods.Last:
                    return values.Last();

                case GridAggregateMethods.Concatenate:
                    return String.Join(column.AggregateConcatenationText ?? String.Empty, values);

                case GridAggregateMethods.Sum:
                case GridAggregateMethods.Average:
                case GridAggregateMethods.Minimum:
                case GridAggregateMethods.Maximum:
                    return ApplyNumericAggregateToColumn(values, column.AggregateMethod, column.FormatType);

                default:
                    throw new NotImplementedException($"No handler has been defined for the aggregate method '{column.AggregateMethod}' set on column '{column.Name}'");
            }
        }

        private static string ApplyNumericAggregateToColumn(IEnumerable<string> values, GridAggregateMethods method, ICellFormat cell_format)
        {
            CellFormatTypes data_type = cell_format.DataType;
            // Integer columns being averaged fall to the decimal branch so fractions survive, e.g.
            // 1 and 2 average to "1.5".
            if (data_type == CellFormatTypes.Integer && method != GridAggregateMethods.Average)
            {
                return ApplyIntegerAggregateToColumn(ParseAsInts(values), method).ToString();
            }
            else if (data_type == CellFormatTypes.Currency)
            {
                int decimal_places = CurrencyCellFormat.ExtractDecimalPlacesOrDefault(cell_format);

                var raw_dps = values.Select(v => CurrencyFormatter.ToDecimalString(v, decimal_places));

                // Each '#' shows a digit only when it is not a trailing zero, so with 2 places
                // 1.50 plus 2.25 prints "3.75" while 1.50 plus 2.50 prints "4".
                string format = decimal_places > 0 ? "0." + new string('#', decimal_places) : "0";
                return ApplyDecimalAggregateToColumn(ParseAsDecimals(raw_dps), method).ToString(format);
            }
            else
            {
                // Rounds to at most two places with trailing zeros dropped, e.g. an average of 1,
                // 2 and 2 prints "1.67".
                return ApplyDecimalAggregateToColumn(ParseAsDecimals(values), method).ToString("0.##");
            }
        }     

        private static decimal ApplyDecimalAggregateToColumn(IEnumerable<decimal> values, GridAggregateMethods method)
        {
            switch (method)
            {
                case GridAggregateMethods.Sum:
                    return values.Sum();
                case GridAggregateMethods.Average:
                    return values.Average();
                case GridAggregateMethods.Minimum:
                    return values.Min();
                case GridAggregateMethods.Maximum:
                    return values.Max();
                default:
                    throw new NotImplementedException($"No Decimal handler has been defined for the aggregate method '{method}'");
            }
        }

        /// <summary>
        /// Has no Average case because ApplyNumericAggregateToColumn never sends Average here.
        /// </summary>
        private static int ApplyIntegerAggregateToColumn(IEnumerable<int> values, GridAggregateMethods method)
        {
            switch (method)
            {
                case GridAggregateMethods.Sum:
                    return values.Sum();
                case GridAggregateMethods.Minimum:
                    return values.Min();
                case GridAggregateMethods.Maximum:
                    return values.Max();
                default:
                    throw new NotImplementedException($"No int handler has been defined for the aggregate method '{method}'");
            }
        }

        /// <summary>
        /// Parsing is lazy and uses the current culture, so a bad cell throws ArgumentException
        /// only when the aggregate enumerates it.
        /// </summary>
        private static IEnumerable<int> ParseAsInts(IEnumerable<string> values)
        {
            return values.Select(v =>
            {
                if (Int32.TryParse(v, out int val))
                    return val;

                throw new ArgumentException("Unable to parse '" + v + "' as it is not a valid integer", nameof(values));
            });
        }

        private static IEnumerable<decimal> ParseAsDecimals(IEnumerable<string> values)
        {
            return values.Select(v =>
            {
                if (Decimal.TryParse(v, out decimal val))
                    return val;

                throw new ArgumentException("Unable to parse '" + v + "' as it is not a valid decimal", nameof(values));
            });
        }

        /// <summary>
        /// Numeric methods are accepted only for Decimal, Integer or Currency columns, and any
        /// other method for every type; Integer with Average passes because the decimal branch
        /// handles it.
        /// </summary>
        public static bool IsValidFormatForMethod(CellFormatTypes column_type, GridAggregateMethods method)
        {
            if (method == GridAggregateMethods.Sum
            || method == GridAggregateMethods.Minimum
            || method == GridAggregateMethods.Maximum
            || method == GridAggregateMethods.Average)
            {
                return column_type == CellFormatTypes.Decimal || column_type == CellFormatTypes.Integer || column_type == CellFormatTypes.Currency;
            }

            return true;
        }
    }
}
