/*
 * Groups recognised words from a grid region into text rows and then into columns. RowsFromWords
 * clusters words by baseline distance, CombineOverlappingRows merges neighbouring rows whose
 * confident letter boxes overlap vertically, and RemoveLowConfidenceRows drops rows without any
 * non-poor letter. GridSubResult keeps a word list and a row list side by side: assigning Rows
 * rebuilds Words from the rows. SplitToColumns scans the words from left to right and slices every
 * row by the word set of each column it finds.
 */
using System.Drawing;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.LineItems;

internal class GridRowResult
{
    public GridRowResult() : this(new List<RecognitionWord>()) { }

    public GridRowResult(List<RecognitionWord> words)
    {
        Words = words;
    }

    public List<RecognitionWord> Words { get; set; }

    public Rectangle Bounds
    {
        get
        {
            if (Words.Count == 0)
            {
                return Rectangle.Empty;
            }
            else if (Words.Count == 1)
            {
                return Words[0].Area;
            }
            else
            {
                return Words.Select(word => word.Area).Aggregate(Rectangle.Union);
            }
        }
    }

    /// <summary>
    /// Bounds of row from moderate+ confident letters.
    /// </summary>
    public Rectangle ConfidentBounds
    {
        get
        {
            // Letters that OcrConfidence judges poor are dropped so faint marks don't stretch the
            // box; if every letter is poor, the full word bounds are used instead.
            var letters = Words
                .SelectMany(w => w.Letters)
                .Where(l => !OcrConfidence.IsPoor(l.Confidence))
                .ToList();

            if (letters.Count == 0)
            {
                return Bounds;
            }
            else if (letters.Count == 1)
            {
                return letters[0].Area;
            }
            else
            {
                return letters.Select(letter => letter.Area).Aggregate(Rectangle.Union);
            }
        }
    }

    /// <summary>
    /// Determines if this row has true overlaps with another row.
    /// Excludes overlaps limited to just poor-confidence letters.
    /// </summary>
    public bool ConfidentOverlaps(GridRowResult other_row)
    {
        var this_bounds = ConfidentBounds;
        var other_bounds = other_row.ConfidentBounds;

        // Overlap is measured from whichever box starts higher, e.g. tops 100 and 110 with the
        // upper bottom at 118 give 8; a gap between the boxes gives a negative value.
        int overlap;
        if (this_bounds.Top < other_bounds.Top)
        {
            overlap = this_bounds.Bottom - other_bounds.Top;
        }
        else
        {
            overlap = other_bounds.Bottom - this_bounds.Top;
        }

        // The threshold is a fifth of the shorter height, rounded: heights 20 and 14 give 2.8,
        // which rounds to 3, so an overlap of 8 counts but an overlap of 3 does not.
        var min_overlap = (int)Math.Round((decimal)Math.Min(this_bounds.Height, other_bounds.Height) / 5);

        return overlap > min_overlap;
    }

    public static List<GridRowResult> RowsFromWords(IEnumerable<RecognitionWord> words, ILogger logger)
    {
        // Empty input returns an empty list here, before First() below could throw.
        if (!words.Any()) return new(0);

        // Words of height 0 or 1 are left out of the average. Half the average of the rest is the
        // baseline tolerance, e.g. heights 20 and 24 give 11; 10 is used when no word qualifies.
        var tall_words = words.Where(w => w.Height > 1);

        var half_average_height = tall_words.Any() ? tall_words.Average(w => w.Height) / 2 : 10;

        var rows = new List<GridRowResult>
        {
            new(words.Take(1).ToList())
        };
        logger.LogDebug("Word '{word}' appended to row {row}", words.First().Text, rows.Count);

        foreach (var word in words.Skip(1))
        {
            // Each word joins the first row whose first word's baseline is within the tolerance,
            // so a row's anchor is fixed by its first word and input order decides between rows;
            // with tolerance 11 and anchor 100, baseline 108 joins and 115 starts a new row.
            var row = rows.FirstOrDefault(r => Math.Abs(word.BaseLine - r.Words.First().BaseLine) <= half_average_height);

            if (row == null)
            {
                row = new GridRowResult();
                rows.Add(row);
            }

            logger.LogDebug("Word '{word}' appended to row {row}", word.Text, rows.IndexOf(row));

            row.Words.Add(word);
        }

        // Rows are created in encounter order, so they are sorted top to bottom by anchor baseline
        // here, the order CombineOverlappingRows compares in.
        rows = rows.OrderBy(r => r.Words.First().BaseLine).ToList();

        return rows;
    }

    /// <summary>
    /// Combines rows that overlap into a single row.
    /// Overlaps are determined by only the confident letters (not poor confidence letters).
    /// </summary>
    public static List<GridRowResult> CombineOverlappingRows(IEnumerable<GridRowResult> rows)
    {
        var new_rows = new List<GridRowResult>();

        foreach (var row in rows)
        {
            // Each row is compared only with the last kept row. That row's Words list grows in
            // place as rows merge, so its confident bounds widen and can pull in further rows.
            if (new_rows.Count == 0 || !row.ConfidentOverlaps(new_rows.Last()))
            {
                new_rows.Add(row);
            }
            else
            {
                new_rows.Last().Words.AddRange(row.Words);
            }
        }

        return new_rows;
    }
}

internal class GridSubResult
{
    public List<RecognitionWord> Words { get; private set; }

    public GridSubResult(ILogger logger) : this(new List<RecognitionWord>(), logger) { }

    public GridSubResult(List<RecognitionWord> words, ILogger logger)
    {
        Words = words;
        // Rows are built once from the given words; later regrouping replaces _rows without
        // building the word list again.
        _rows = GridRowResult.RowsFromWords(words, logger);
    }

    public Rectangle Bounds
    {
        get
        {
            if (Words.Count == 0)
            {
                return Rectangle.Empty;
            }
            else if (Words.Count == 1)
            {
                return Words[0].Area;
            }
            else
            {
                return Words.Select(word => word.Area).Aggregate(Rectangle.Union);
            }
        }
    }

    private List<GridRowResult> _rows = new();

    public List<GridRowResult> Rows
    {
        get
        {
            return _rows;
        }
        // Assigning Rows also rebuilds Words in row order, keeping the two in step.
        // CombineOverlappingRows writes _rows directly, and merging only regroups the same words,
        // so Words keeps the same content.
        private set
        {
            _rows = value;
            Words = [.. _rows.SelectMany(row => row.Words)];
        }
    }

    /// <summary>
    /// Combines rows that overlap into a single row.
    /// Overlaps are determined by only the confident letters (not poor confidence letters).
    /// Calling this method updates the Rows with the new combined rows.
    /// </summary>
    public void CombineOverlappingRows()
    {
        _rows = GridRowResult.CombineOverlappingRows(_rows);
    }

    /// <summary>
    /// Removes rows that contain only poor confidence letters.
    /// Calling this method updates the Rows and Words with the remaining rows.
    /// </summary>
    public void RemoveLowConfidenceRows()
    {
        // A row survives if any letter of any of its words is not poor; a row whose words have no
        // letters at all is removed too.
        Rows = Rows.Where(row => row.Words.Any(word => word.Letters.Any(letter => !OcrConfidence.IsPoor(letter.Confidence)))).ToList();
    }

    public List<List<GridRowResult>> SplitToColumns()
    {
        var new_columns = new List<List<GridRowResult>>();

        // Works on a copy so words can be removed as each one is assigned to a column.
        var words = new List<RecognitionWord>([ .. Words.Select(w => w)]);

        while (words.Count > 0)
        {
            // The leftmost remaining word seeds the next column; on equal Left the earlier word
            // wins, so columns come out left to right.
            var leftmost_word = words.First();
            foreach (var word in words.Skip(1))
            {
                if (word.Left < leftmost_word.Left)
                {
                    leftmost_word = word;
                }
            }

            // The starting end lies one past a zero-width word, or inside a wider one (2 short of
            // Right when width exceeds 2). Either way Left < column_end holds for the seed word,
            // so each pass removes at least one word and the outer loop ends.
            int column_end;
            if (leftmost_word.Area.Width == 0)
            {
                column_end = leftmost_word.Area.Right + 1;
            }
            else
            {
                var plus_two = leftmost_word.Area.Right;
                if (leftmost_word.Area.Width > 2)
                {
                    plus_two -= 2;
                }

                column_end = plus_two;
            }

            // Set one below column_end so the inner loop runs at least once.
            var column_end_offset = column_end - 1;

            var column_words = new List<RecognitionWord>();

            // Grows the column to a fixed point: every remaining word starting left of the end is
            // taken, and the end moves to the furthest Right among them. E.g. a seed at 10–50
            // gives end 48, a word at 40–90 is taken and the end becomes 90, then a word at 85–120
            // is taken on the next pass.
            while(column_end_offset != column_end)
            {
                column_end_offset = column_end;

                var extra_words = words.Where(w => w.Left < column_end_offset).ToList();
                if (extra_words.Count > 0)
                {
                    column_end = Math.Max(column_end, extra_words.Max(w => w.Area.Right));
                    words = words.Except(extra_words).ToList();

                    column_words.AddRange(extra_words);
                }
            }

            // Every column holds one entry per row, in row order, even when the entry has no
            // words, so columns stay aligned row by row.
            new_columns.Add(
                _rows.Select(r => new GridRowResult(
                    r.Words.Intersect(column_words).ToList()
                    )).ToList());
        }

        return new_columns;
    }
}
