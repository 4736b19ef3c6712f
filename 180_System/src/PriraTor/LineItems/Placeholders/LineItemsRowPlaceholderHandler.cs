/*
 * Resolves line-item placeholders for one grid row. GL gives the 1-based line number, and GI n or
 * GO n gives that row's input or output column value. Any other text, a column number that is not
 * an integer, or one out of range yields null.
 */
using System;
using System.Collections.Generic;
using PriraTor.Placeholders;

namespace PriraTor.LineItems.Placeholders
{
    public class LineItemsRowPlaceholderHandler : IPlaceholderHandler
    {
        /// <summary>
        /// Zero-based row position; GL reports it plus one.
        /// </summary>
        private readonly int _rowIndex;
        private readonly IList<string> _inputColumnValues;
        private readonly IList<string> _outputColumnValues;

        public LineItemsRowPlaceholderHandler(int row_index, IList<string> input_column_values, IList<string> output_column_values)
        {
            _rowIndex = row_index;
            _inputColumnValues = input_column_values;
            _outputColumnValues = output_column_values;
        }

        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            // check for line number
            if (uppercase_placeholder_text == "GL")
            {
                // Row index 0 is reported as "1".
                return new ReplaceResult {Value = $"{_rowIndex + 1}"};
            }

            // check for input column
            if (uppercase_placeholder_text.StartsWith("GI"))
            {
                // The text after the two-letter prefix must parse as an integer: "GI3" gives 3,
                // read from index 2. "GI" alone or "GI1:NAME" fails to parse and falls through to
                // null.
                if (int.TryParse(uppercase_placeholder_text.Substring(2), out var result))
                {
                    // A number of 0, a negative number, or one past Count is rejected, so the
                    // 1-based number always maps to a valid list index.
                    if (result > 0 && result <= _inputColumnValues.Count) {
                        // A null cell becomes an empty string, so a matched column never returns a
                        // null Value.
                        return new ReplaceResult { Value = _inputColumnValues[result - 1] ?? string.Empty };
                    }
                }
            }
            // check for output column
            else if (uppercase_placeholder_text.StartsWith("GO"))
            {
                if (int.TryParse(uppercase_placeholder_text.Substring(2), out var result))
                {
                    if (result > 0 && result <= _outputColumnValues.Count) {
                        return new ReplaceResult { Value = _outputColumnValues[result - 1] ?? string.Empty };
                    }
                }
            }

            return null;
        }
    }
}
