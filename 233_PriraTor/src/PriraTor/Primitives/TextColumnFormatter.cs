using System.Text;
using PriraTor.Primitives.Extensions;

namespace PriraTor.Primitives;

/// <summary>
/// This class takes multiple columns of text and makes it fit inside a certain overall width
/// it's a bit like a poor mans word wrap, but in 2D
/// also bloody hell how have I not done this before - calculating column widths is tedious!
/// </summary>
public class TextColumnFormatter
{
    private readonly List<List<string>> _rows = new ();
    /// <summary>
    /// Widest text seen at each column position over all rows; grows when a longer row arrives.
    /// </summary>
    private readonly List<int> _maxWidths = new ();

    public TextColumnFormatter() => ColumnSpacing = 3;

    /// <summary>
    /// how much space to insert between columns
    /// </summary>
    public int ColumnSpacing { get; set; }

    /// <summary>
    /// adds a row of empty text - for ending a section or table to show it's not pushing content onto a new column
    /// </summary>
    public void AddBlank() => Add(new List<string>());

    /// <summary>
    /// adds a row of columns to the row list
    /// </summary>
    public void Add(params string[] columns) => Add(columns.ToList());

    /// <summary>
    /// adds a row of columns to the row list
    /// </summary>
    public void Add(List<string> columns)
    {
        // The list itself is stored, so padding done by Text changes the caller's list.
        _rows.Add(columns);

        if (_rows.Count == 0)
        {
            foreach (var c in columns)
            {
                _maxWidths.Add(c.Length);
            }
        }
        else
        {
            var index = 0;
            foreach (var c in columns)
            {
                if (index < _maxWidths.Count)
                {
                    _maxWidths[index] = Math.Max(_maxWidths[index], c.Length);
                }
                else
                {
                    _maxWidths.Add(c.Length);
                }
                index++;
            }
        }
    }

    /// <summary>
    /// converts the rows set to a text format that will fit in columns separated by spaces with a total width that is no larger than the max_total_width
    /// specified.
    ///
    /// if the max width is smaller than is possible to fit the content then columns are shrunk progressively until the text can be wrapped to fit on the screen
    /// </summary>
    public string Text(int max_total_width)
    {
        if (_maxWidths.Count == 0)
        {
            return string.Empty;
        }

        // Widths 10, 20 and 5 with spacing 3 give 35 + 6 = 41.
        var total_width = _maxWidths.Sum() + ((_maxWidths.Count - 1) * ColumnSpacing);
        var will_wrap = total_width > max_total_width;

        // add any columns that might be missing from the row that have a title to pad out the row
        foreach (var row in _rows)
        {
            // Every row needs one argument per placeholder, or string.Format throws.
            while (row.Count < _maxWidths.Count)
            {
                row.Add(string.Empty);
            }
        }

        var wrapped_widths = new List<int>(_maxWidths);
        var wrapped = will_wrap;
        // Halve the widest column, but not below what reaching the limit needs. With 10, 20, 5 and
        // limit 30: 20 becomes 10 (total 31), then the first 10 becomes 9 (total 30).
        while (will_wrap && wrapped_widths.Max() > 1)
        {
            var index = wrapped_widths.IndexOf(wrapped_widths.Max());
            var value = wrapped_widths[index];
            var new_value = value / 2;

            // reduce value so it can be wrapped onto a new line if need be
            new_value = Math.Max(new_value, max_total_width - (total_width - value));
            wrapped_widths[index] = new_value;

            total_width -= value - new_value;
            will_wrap = total_width > max_total_width;
        }

        var txt = new StringBuilder();
        var column_text = new List<string>(_maxWidths.Count);
        foreach (var w in wrapped_widths)
        {
            // Tripled braces yield items like {0,-9}: left-aligned and padded but never cut, so
            // wrapping is what keeps cells in width.
            column_text.Add($"{{{column_text.Count},-{w}}}");
        }

        var row_template = string.Join(new string(' ', ColumnSpacing), column_text);

        // Rows are only split into lines when some column was shrunk.
        var rows= wrapped ? _rows.SelectMany(r => GetRowWrapped(r, wrapped_widths)).ToList(): _rows;

        foreach (var row in rows)
        {
            txt.AppendLine(string.Format(row_template, row.ToArray()));
        }

        return txt.ToString();
    }

    private static List<List<string>> GetRowWrapped(List<string> columns, List<int> widths)
    {
        var text = columns.Select((c, i) => WrapText(c, widths[i])).ToList();

        // A row takes as many lines as its tallest cell; shorter cells get empty strings.
        var max_rows = text.Max(c => c.Count);
        if (max_rows == 1)
        {
            return new List<List<string>> { columns };
        }

        var result = new List<List<string>>(max_rows);
        for (var row_index = 0; row_index < max_rows; row_index++)
        {
            result.Add(text.Select(c => (row_index < c.Count ? c[row_index] : string.Empty)).ToList());
        }

        return result;
    }

    private static List<string> WrapText(string text, int max_width)
    {
        // Null or empty cells still yield one empty line.
        if (string.IsNullOrEmpty(text))
        {
            return new List<string> { string.Empty };
        }

        // this will most likely be on one line unless new lines are in the text, so save a ToList operation
        var rows = text.Split(new[] { Environment.NewLine }, StringSplitOptions.None);

        if (rows.Length == 1 && rows[0].Length <= max_width)
        {
            return rows.ToList();
        }

        var wrapped_rows = new List<string>(10);
        for (var row_index = 0; row_index < rows.Length; row_index++)
        {
            // Searching back from max_width - 1 breaks at or before the last fitting position; the
            // break character stays on the first part, where TrimEnd drops spaces but keeps a
            // hyphen. "alpha beta" at width 6 gives "alpha" and "beta".
            while (rows[row_index].Length > max_width)
            {
                // -1 to catch delimiter at the end
                var pos = rows[row_index].LastIndexOfAny(new[] { '-', ' ', '\t' }, max_width - 1);

                // no space to wrap with so we just wrap
                if (pos == -1)
                {
                    // No break character, so cut hard at max_width.
                    pos = max_width - 1;
                }

                wrapped_rows.Add(rows[row_index].Substring(0, pos + 1).TrimEnd());
                rows[row_index] = rows[row_index].Substring(pos + 1);
            }
            wrapped_rows.Add(rows[row_index]);
        }

        return wrapped_rows;
    }
}
