/*
 * Supplies a precomputed total for one grid column when a GT-numbered placeholder names that
 * column, and returns null for any other placeholder.
 */
using System;
using PriraTor.Placeholders;

namespace PriraTor.LineItems.Placeholders
{
    public class LineItemsColumnTotalPlaceholderHandler : IPlaceholderHandler
    {
        private readonly int _columnIndex;
        private readonly string _totalText;

        public LineItemsColumnTotalPlaceholderHandler(int column_index, string total_text)
        {
            _columnIndex = column_index;
            // A null or empty total is reported as "0".
            _totalText = string.IsNullOrEmpty(total_text) ? "0" : total_text;
        }

        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            // Placeholder numbers are one-based, so column_index 2 matches "GT3". "GT03" also
            // matches because the suffix is parsed as an integer, while a bare "GT" fails to
            // parse.
            if (uppercase_placeholder_text.StartsWith("GT")
                && int.TryParse(uppercase_placeholder_text.Substring(2), out int gt_column)
                && gt_column == _columnIndex + 1)
            {
                return new ReplaceResult {
                    Value = _totalText
                };
            }
            return null;
        }
    }
}
