/*
 * Holds the working state of one table-grid recognition on a page image: vertical column lines,
 * horizontal row lines, OCR words split into page, grid, header and data sets, and a matrix of
 * cells. RefreshCellContents runs the main pipeline. It takes the bounds from the outermost lines,
 * rebuilds empty cells, gives each cell its rectangle, keeps the page words whose centre falls
 * inside the bounds, and then files each grid word's index into the cell holding its centre,
 * setting confidences, fill percentage and cell text. ExpandGridLines moves the lines outward to
 * fit word extents and writes them back to RowLocations and ColumnLocations. It does not rebuild
 * cells, so cell rectangles keep their old values until RefreshCellContents runs again. Clone
 * yields a copy whose line lists, cell lists and word arrays can be changed on their own.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PriraTor.Data;
using PriraTor.Drawing.Extensions;
using PriraTor.Primitives.Extensions;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.LineItems;

public class GridRecognitionResults
{
    /// <summary>
    /// Backing field for MovedSavedColumns, whose setter stores false unless saved columns are in
    /// use.
    /// </summary>
    private bool _movedSavedColumns;

    internal bool HasHeader { get; set; } = true;

    internal int BottomLimit { get; set; } = -1;

    internal List<int> ColumnLocations { get; set; } = new List<int>();

    internal List<Gap> FuzzyHeaderZones { get; set; } = new List<Gap>();

    public List<int> RowLocations { get; set; } = new List<int>();

    public GridInputDocumentResult MatchedInputDocument { get; set; } = GridInputDocumentResult.EmptyResult();

    /// <summary>
    /// Row-major storage: the outer list holds rows and each inner list holds columns, which is the
    /// reverse of the private indexer's argument order. ResetCells replaces it as a whole.
    /// </summary>
    private List<List<CellRecognitionResults>> _gridCells = new List<List<CellRecognitionResults>>();


    /// <summary>
    /// Stays -1 when DetermineWordStats has not run or found no significant word. ExpandGridLines
    /// then passes -1 to Rectangle.Inflate, which narrows the grid by one pixel on each side.
    /// </summary>
    public int MinAverageCharWidth { get; private set; } = -1;

    internal int AverageCharWidth { get; private set; } = -1;

    internal int AverageHeaderCharWidth { get; private set; } = -1;

    internal int AverageDataCharWidth { get; private set; } = -1;

    private readonly ILogger _logger;

    public GridRecognitionResults(ILogger logger)
    {
        _logger = logger;
    }

    internal GridRecognitionResults Clone()
    {
        // MemberwiseClone copies every field, including the Rectangle structs and flags; the
        // statements below then replace the reference-typed members so the two instances do not
        // share lists or arrays.
        GridRecognitionResults new_clone = (GridRecognitionResults)MemberwiseClone();

        // Each row gets a new list, but the CellRecognitionResults objects in it are the same
        // instances as in this grid, so changing a cell's Contents or Text through either grid
        // shows in both.
        new_clone._gridCells =
            _gridCells.Select(row => row.Select(cell => cell).ToList()).ToList();

        new_clone.HeaderResult = HeaderResult?.Clone();

        new_clone.PageWords =
            PageWords?.Select(w => w.DeepClone()).ToArray();

        new_clone.HeaderWords =
            HeaderWords?.Select(w => w.DeepClone()).ToArray();

        new_clone.GridWords =
            GridWords?.Select(w => w.DeepClone()).ToArray();
        new_clone.DataWords =
            DataWords?.Select(w => w.DeepClone()).ToArray();

        new_clone.ColumnLocations = ColumnLocations.ToList();

        new_clone.FuzzyHeaderZones = new List<Gap>(FuzzyHeaderZones);

        new_clone.RowLocations = RowLocations.ToList();

        return new_clone;
    }

    internal Rectangle ImageDimensions { get; set; }

    public Rectangle GridDimensions { get; set; }

    public Rectangle HeaderDimensions { get; set; }

    internal GridHeaderResult HeaderResult { get; set; }

    public bool IgnoreOcrData { get; set; }

    internal bool MatchedLastPagePattern { get; set; }

    /// <summary>
    /// Nullable.Value throws InvalidOperationException when the position lacks a column or row
    /// index; a position beyond the stored cells yields null.
    /// </summary>
    internal CellRecognitionResults this[OcrCellPosition position]
    {
        get { return this[position.ColumnIndex!.Value, position.RowIndex!.Value]; }
    }

    /// <summary>
    /// Takes column first, then row, and returns null when either index is past the stored cells. A
    /// negative index is not checked and throws from List.
    /// </summary>
    private CellRecognitionResults? this[int column_index, int row_index]
    {
        get
        {
            if (_gridCells.Count <= row_index || _gridCells[row_index].Count <= column_index)
            {
                return null;
            }

            return _gridCells[row_index][column_index];
        }
    }

    /// <summary>
    /// Contents holds indexes into GridWords, so GridWords must be the same array that
    /// CalculateCellContents used. Words are joined in ascending GridWords order because indexes
    /// are added in that order.
    /// </summary>
    internal string CellOcrText(CellRecognitionResults cell)
    {
        if (cell.Contents.Count > 0)
        {
            var cell_words = cell.Contents.Select(i => GridWords[i].Text).ToList();
            return string.Join(" ", cell_words);
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns null for an empty cell, so callers can tell "no words" apart from a real confidence
    /// of zero.
    /// </summary>
    internal int? CellMinConfidence(CellRecognitionResults cell)
    {
        if (cell.Contents.Count > 0)
        {
            return cell.Contents.Select(i => GridWords[i]).Min(word => word.Confidence);
        }

        return null;
    }

    internal bool ConfidenceIsBelowThreshold(int? confidence)
    {
        // Lifted comparison: a null confidence yields false, so an empty cell never counts as
        // below the threshold.
        return confidence < ConfidenceThreshold;
    }


    internal RecognitionWord[]? PageWords { get; set; }

    public RecognitionWord[]? GridWords { get; set; }

    internal RecognitionWord[]? HeaderWords { get; set; }

    internal RecognitionWord[]? DataWords { get; set; }

    /// <summary>
    /// Write-only. It stores the given list itself as ColumnLocations and turns UsingSavedColumns
    /// on only for a non-null, non-empty list; assigning an empty list switches it off.
    /// </summary>
    internal List<int> SavedColumnLocations
    {
        set
        {
            ColumnLocations = value;
            UsingSavedColumns = value?.Any() == true;
        }
    }

    internal bool UsingSavedColumns { get; private set; }

    /// <summary>
    /// Depends on UsingSavedColumns at the moment of setting, so SavedColumnLocations must be
    /// assigned first or a true value is dropped.
    /// </summary>
    public bool MovedSavedColumns
    {
        get { return _movedSavedColumns; }

        set
        {
            _movedSavedColumns = value && UsingSavedColumns;
        }
    }

    internal bool UsingSavedRows { get; set; }

    public bool MovedSavedRows { get; set; }

    /// <summary>
    /// Re-sorting after each insert keeps the lines ascending, which ColumnCount,
    /// RefreshGridDimensions and the cell rectangles rely on. A duplicate position is kept and
    /// forms a zero-width column.
    /// </summary>
    internal void AddColumn(int x_location)
    {
        ColumnLocations.Add(x_location);
        ColumnLocations.Sort();
    }

    /// <summary>
    /// The index is of a line, not a column; removing an inner line merges its two neighbouring
    /// columns into one.
    /// </summary>
    internal void RemoveColumn(int index)
    {
        ColumnLocations.RemoveAt(index);
    }

    internal int WhitespaceGridBottom { get; set; }

    internal void AddRow(int y_location)
    {
        RowLocations.Add(y_location);
        RowLocations.Sort();
    }


    /// <summary>
    /// Same as RemoveColumn for row lines: removing an inner line merges two rows.
    /// </summary>
    internal void RemoveRow(AnnotationRowLineIndex index)
    {
        RowLocations.RemoveAt(index.Value);
    }

    /// <summary>
    /// N lines bound N-1 columns; zero or one line gives zero columns instead of -1.
    /// </summary>
    public int ColumnCount => Math.Max(0, ColumnLocations.Count - 1);

    public int RowCount => Math.Max(0, RowLocations.Count - 1);

    internal decimal FillPercentage { get; set; }

    public decimal AverageHeaderConfidence { get; set; }

    public decimal AverageDataConfidence { get; set; }

    internal int ConfidenceThreshold { get; set; }

    public Rectangle ZoneRect { get; set; }


    public int HeaderWordCount => HeaderWords?.Length ?? 0;

    public int DataWordCount => DataWords?.Length ?? 0;

    internal int GridWordCount => GridWords?.Length ?? 0;

    public int MaxCharacterHeight { get; private set; } = 0;

    internal int MaxHeaderCharacterHeight { get; private set; } = 0;

    internal int MaxDataCharacterHeight { get; private set; } = 0;

    internal bool BottomPatternFound { get; set; }

    internal bool SearchingForHeaderlessGrid { get; set; } = false;

    internal Rectangle HeaderlessGridCalculatedBounds { get; set; }

    internal bool UserSpecifiedZone { get; set; }

    internal bool GridZoneSpecified => (SearchingForHeaderlessGrid || UserSpecifiedZone);

    /// <summary>
    /// Measures per-character width and character height from significant words, first over header
    /// words and then over data words. The header pass sums into AverageCharWidth and the data pass
    /// into AverageDataCharWidth, and the two are combined at the end. Example: header words at 10
    /// and 12 px per character and one data word at 8 give AverageHeaderCharWidth 11,
    /// AverageDataCharWidth 8, AverageCharWidth (22+8)/3 = 10 and MinAverageCharWidth 8. It always
    /// returns true.
    /// </summary>
    internal bool DetermineWordStats()
    {
        MinAverageCharWidth = -1;
        MaxCharacterHeight = 0;
        MaxDataCharacterHeight = 0;
        AverageCharWidth = 0;
        AverageHeaderCharWidth = 0;
        AverageDataCharWidth = 0;

        int count = 0;
        for (int index = 0; index < HeaderWordCount; index++)
        {
            if (LineItemsUtil.WordIsSignificant(HeaderWords![index]))
            {
                // Integer division, so a 25 px wide three-letter word counts as 8 px per
                // character.
                int average_char_width = HeaderWords[index].Width / HeaderWords[index].Text.Length;
                AverageCharWidth += average_char_width;
                count++;

                // -1 marks "no value yet", so the first significant word sets the minimum directly
                // instead of being compared with -1.
                if (MinAverageCharWidth > -1)
                {
                    MinAverageCharWidth = Math.Min(MinAverageCharWidth, average_char_width);
                }
                else
                {
                    MinAverageCharWidth = average_char_width;
                }

                MaxCharacterHeight = Math.Max(MaxCharacterHeight, HeaderWords[index].Height);
            }
        }

        MaxHeaderCharacterHeight = MaxCharacterHeight;

        // The count is kept so that the data average divides only by the number of data words,
        // while the overall average divides by the header and data count together.
        int count_before_iteration = count;
        if (count_before_iteration > 0)
        {
            AverageHeaderCharWidth = AverageCharWidth / count;
        }

        for (int index = 0; index < DataWordCount; index++)
        {
            if (LineItemsUtil.WordIsSignificant(DataWords![index]))
            {
                int average_char_width = DataWords[index].Width / DataWords[index].Text.Length;
                AverageDataCharWidth += average_char_width;
                count++;

                if (MinAverageCharWidth > -1)
                {
                    MinAverageCharWidth = Math.Min(MinAverageCharWidth, average_char_width);
                }
                else
                {
                    MinAverageCharWidth = average_char_width;
                }

                MaxDataCharacterHeight = Math.Max(MaxDataCharacterHeight, DataWords[index].Height);
            }
        }

        // MaxHeaderCharacterHeight was already taken from the header pass; this folds the data
        // heights into the overall maximum.
        MaxCharacterHeight = Math.Max(MaxDataCharacterHeight, MaxCharacterHeight);

        if (count > 0)
        {
            AverageCharWidth = (AverageCharWidth + AverageDataCharWidth) / count;
        }

        if (count - count_before_iteration > 0)
        {
            AverageDataCharWidth = AverageDataCharWidth / (count - count_before_iteration);
        }

        return true;
    }

    /// <summary>
    /// Data words are grid words that are not header words. Enumerable.Except compares with
    /// RecognitionWord's default equality and also drops repeated elements from the result.
    /// </summary>
    internal bool RebuildDataWords()
    {
        DataWords = GridWords!.Except(HeaderWords!).ToArray();
        return true;
    }

    public bool CanDiscardWord(RecognitionWord ocr_word)
    {
        // Only a word that is not significant and at most half an average character wide is
        // dropped. With AverageCharWidth 10, widths up to 5 qualify; before DetermineWordStats
        // runs, -1/2 truncates to 0, so only zero-width words qualify.
        return !LineItemsUtil.WordIsSignificant(ocr_word) && ocr_word.Width <= AverageCharWidth / 2;
    }

    /// <summary>
    /// Uses the first and last entries as the outer edges, which assumes both line lists are
    /// sorted. It leaves GridDimensions unchanged and returns false when there is not at least one
    /// row and one column.
    /// </summary>
    public bool RefreshGridDimensions()
    {
        if (RowCount > 0 && ColumnCount > 0)
        {
            GridDimensions = Rectangle.FromLTRB(
                ColumnLocations.First(),
                RowLocations.First(),
                ColumnLocations.Last(),
                RowLocations.Last());

            return true;
        }

        return false;
    }

    /// <summary>
    /// Discards all existing cells and their contents and builds RowCount × ColumnCount empty
    /// cells. It must run after the line lists change and before CalculateCellDimensions, which
    /// indexes cells by the current counts.
    /// </summary>
    internal bool ResetCells()
    {
        try
        {
            _gridCells = new List<List<CellRecognitionResults>>(RowCount);
            if (RowCount > 0 && ColumnCount > 0)
            {
                for (int row = 0; row < RowCount; row++)
                {
                    var cell_row = new List<CellRecognitionResults>(ColumnCount);

                    for (int column = 0; column < ColumnCount; column++)
                    {
                        cell_row.Add(new CellRecognitionResults());
                    }

                    _gridCells.Add(cell_row);
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return false;
    }

    public bool CalculateCellDimensions()
    {
        if (RowCount > 0 && ColumnCount > 0)
        {
            int cell_top = GridDimensions.Top;
            int cell_bottom = 0;

            int cell_left = 0;
            int cell_right = 0;

            for (int row = 0; row < RowCount; row++)
            {
                cell_top = RowLocations[row];
                cell_bottom = RowLocations[row + 1];

                for (int column = 0; column < ColumnCount; column++)
                {
                    cell_left = ColumnLocations[column];
                    cell_right = ColumnLocations[column + 1];

                    this[column, row].Dimensions = Rectangle.FromLTRB(cell_left, cell_top, cell_right, cell_bottom);
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Files each grid word into one cell and computes the confidence averages and fill percentage,
    /// then refreshes the cell text. It needs GridWords filled and the cell rectangles current.
    /// </summary>
    internal bool CalculateCellContents()
    {
        if (RowCount > 0 && ColumnCount > 0)
        {
            int row = 0;
            int column = 0;

            int header_confidence_sum = 0;
            int header_word_count = 0;
            int data_confidence_sum = 0;
            int data_word_count = 0;

            // The cell cursor starts at [0,0] and is not reset between words. Words arriving in
            // reading order then need only a step or two from the previous word's cell.
            var cell = this[column, row];
            for (int word_index = 0; word_index < GridWords!.Length; word_index++)
            {
                var word = GridWords[word_index];
                if (!CanDiscardWord(word))
                {
                    var cog = word.Area.Center();
                    if (GridDimensions.Contains(cog))
                    {
                        bool cell_dimensions_found = true;
                        // Each pass moves at most one column and one row toward the word's centre.
                        // The flag reflects the last step tried, so a blocked horizontal step is
                        // overridden when a vertical step succeeds. The loop stops with the flag
                        // false only when the last move tried would leave the grid, and that word
                        // is logged and not filed.
                        while (!cell.Dimensions.Contains(cog) && cell_dimensions_found)
                        {
                            if (cog.X < cell.Dimensions.Left)
                            {
                                cell_dimensions_found = column > 0;
                                if (cell_dimensions_found)
                                {
                                    column--;
                                }
                            }
                            else if (cog.X >= cell.Dimensions.Right)
                            {
                                cell_dimensions_found = column < ColumnCount - 1;
                                if (cell_dimensions_found)
                                {
                                    column++;
                                }
                            }

                            if (cog.Y < cell.Dimensions.Top)
                            {
                                cell_dimensions_found = row > 0;
                                if (cell_dimensions_found)
                                {
                                    row--;
                                }
                            }
                            else if (cog.Y >= cell.Dimensions.Bottom)
                            {
                                cell_dimensions_found = row < RowCount - 1;
                                if (cell_dimensions_found)
                                {
                                    row++;
                                }
                            }

                            if (cell_dimensions_found)
                            {
                                cell = this[column, row];
                            }
                            else
                            {
                                _logger.LogError($"Word '{word.Text}' ({word_index}) is outside the grid - final cell location is [{column},{row}]");
                            }
                        }

                        // mark the cell as containing data
                        if (cell_dimensions_found)
                        {
                            // With IgnoreOcrData, only header-row words are filed, so data cells
                            // stay empty and the fill percentage counts only the header row.
                            if (!IgnoreOcrData || row == 0)
                            {
                                cell!.Contents.Add(word_index);
                            }
                        }
                    }
                }

                // The confidence split uses every grid word, including discarded words and words
                // that were not filed. A word counts as header when its top lies above the
                // header's bottom edge.
                if (word.Top < HeaderDimensions.Bottom)
                {
                    header_confidence_sum += word.Confidence;
                    header_word_count += 1;
                }
                else
                {
                    data_confidence_sum += word.Confidence;
                    data_word_count += 1;
                }
            }

            if (header_word_count > 0)
            {
                AverageHeaderConfidence = (decimal)header_confidence_sum / header_word_count;
            }
            else
            {
                AverageHeaderConfidence = 0;
            }

            if (data_word_count > 0)
            {
                AverageDataConfidence = (decimal)data_confidence_sum / data_word_count;
            }
            else
            {
                AverageDataConfidence = 0;
            }

            // calculate grid fill percentage
            var cells_filled = _gridCells.Sum(row => row.Count(c => c.Contents.Count > 0));
            // Casting to decimal before dividing keeps the fraction: 6 filled cells out of 4
            // columns × 5 rows give 6/20 × 100 = 30.
            FillPercentage = (decimal)cells_filled / (ColumnCount * RowCount) * 100;

            return RefreshCellText();
        }

        return false;
    }

    /// <summary>
    /// Rebuilds cell text from the current Contents. With IgnoreOcrData, only header cells are
    /// rewritten, and data cells keep whatever Text they already had.
    /// </summary>
    private bool RefreshCellText()
    {
        try
        {
            if (ColumnCount == 0 || RowCount == 0)
            {
                return true;
            }

            // Reset cell.Text
            for (int row = 0; row < RowCount; row++)
            {
                for (int column = 0; column < ColumnCount; column++)
                {
                    var cell = this[column, row]!;
                    if (row == 0 || !IgnoreOcrData)
                    {
                        cell.Text = CellOcrText(cell);
                    }
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return false;
    }

    internal bool RefreshGridWords()
    {
        try
        {
            // Picks page words by the centre of their area. Rectangle.Contains excludes the right
            // and bottom edges, so a centre lying exactly on the last line is left out. If
            // PageWords is null, the exception is logged and false is returned.
            GridWords = PageWords!.Where(w => GridDimensions.Contains(w.Area.Center())).ToArray();
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Moves row and column lines outward so that each row and column covers its words, then splits
    /// the free space or overlap between neighbours. It works from the current cells' Contents, so
    /// CalculateCellContents must have run for the current lines.
    /// </summary>
    internal bool ExpandGridLines()
    {
        List<Rectangle> row_dimensions = new List<Rectangle>(new Rectangle[RowCount]);
        List<Rectangle> column_dimensions = new List<Rectangle>(new Rectangle[ColumnCount]);

        var grid_dimensions = GridDimensions;
        // Inflate grows both sides. A grid (100,200)-(500,600) with MinAverageCharWidth 8 and
        // MaxCharacterHeight 20 becomes (92,190)-(508,610).
        grid_dimensions.Inflate(MinAverageCharWidth, MaxCharacterHeight / 2);
        if (UsingSavedRows)
        {
            // Saved rows keep the original bottom edge so the last row cannot grow downward.
            grid_dimensions = Rectangle.FromLTRB(grid_dimensions.Left, grid_dimensions.Top, grid_dimensions.Right,
                GridDimensions.Bottom);
        }

        // Clips the enlarged bounds to the page image so no line moves outside it.
        grid_dimensions = Rectangle.Intersect(ImageDimensions, grid_dimensions);

        // loop through every cell. 
        // Pre verification LINES: column_dimension and row_dimension rectangles are initialised to Rectangle.Empty
        //      We will use them to calculate which cell has the largest width or height 
        for (int row = 0; row < RowCount; row++)
        {
            for (int column = 0; column < ColumnCount; column++)
            {
                var cell = this[column, row]!;
                if (cell.Contents.Count > 0)
                {
                    for (int index = 0; index < cell.Contents.Count; index++)
                    {
                        // Each rectangle starts as Rectangle.Empty, so a zero width or height
                        // means "no word yet": the first word replaces it and later words are
                        // unioned into it.
                        if (column_dimensions[column].Width > 0)
                        {
                            column_dimensions[column] = Rectangle.Union(column_dimensions[column],
                                LineItemsUtil.OcrWordDimensions(GridWords![cell.Contents[index]]));
                        }
                        else
                        {
                            column_dimensions[column] = LineItemsUtil.OcrWordDimensions(GridWords![cell.Contents[index]]);
                        }

                        if (row_dimensions[row].Height > 0)
                        {
                            row_dimensions[row] = Rectangle.Union(row_dimensions[row],
                                LineItemsUtil.OcrWordDimensions(GridWords![cell.Contents[index]]));
                        }
                        else
                        {
                            row_dimensions[row] = LineItemsUtil.OcrWordDimensions(GridWords![cell.Contents[index]]);
                        }
                    }
                }
            }

            // With IgnoreOcrData, each row keeps its current lines, because data rows have no
            // filed words to measure.
            if (IgnoreOcrData)
            {
                row_dimensions[row] = Rectangle.FromLTRB(grid_dimensions.Left, RowLocations[row],
                    grid_dimensions.Right, RowLocations[row + 1]);
            }
        }

        // Each measured column is clamped to its own current lines. An empty column (0,0 extent)
        // clamps to a zero width and so falls back to its existing lines.
        column_dimensions = column_dimensions
            .Select((column, i) =>
                GetLimitedColumnDimensions(
                    column.Left,
                    grid_dimensions.Top,
                    column.Right,
                    grid_dimensions.Bottom,
                    ColumnLocations[i],
                    ColumnLocations[i + 1])).ToList();

        var calculated_gap = 0;
        if (row_dimensions.Count > 0)
        {
            row_dimensions = row_dimensions.Select(row =>
                Rectangle.FromLTRB(grid_dimensions.Left, row.Top, grid_dimensions.Right, row.Bottom)).ToList();


            // The first row stretches up to the grid top; the last row stretches down to the grid
            // bottom.
            row_dimensions[0] = Rectangle.FromLTRB(grid_dimensions.Left, grid_dimensions.Top, grid_dimensions.Right,
                row_dimensions[0].Bottom);
            // last row is already within the grid boundry
            row_dimensions[row_dimensions.Count - 1] = Rectangle.FromLTRB(
                grid_dimensions.Left,
                row_dimensions[row_dimensions.Count - 1].Top,
                grid_dimensions.Right,
                grid_dimensions.Bottom);

            // Pairs are handled top to bottom, and each step rewrites row+1's top, so the next
            // comparison sees that adjusted row.
            for (int row = 0; row < row_dimensions.Count - 1; row++)
            {
                calculated_gap = row_dimensions[row + 1].Top - row_dimensions[row].Bottom;
                _logger.LogDebug($"Row {row} - Space Available {calculated_gap}");

                if (calculated_gap > 0)
                {
                    // Free space is split by integer halving: rows ending at 250 and starting at
                    // 261 give a gap of 11. The upper row then ends at 255, and the lower row
                    // starts there and takes the remaining 6.
                    calculated_gap /= 2;
                    row_dimensions[row] = new Rectangle(grid_dimensions.Left, row_dimensions[row].Top,
                        grid_dimensions.Width,
                        row_dimensions[row].Height + calculated_gap);
                    row_dimensions[row + 1] = Rectangle.FromLTRB(grid_dimensions.Left, row_dimensions[row].Bottom,
                        grid_dimensions.Right,
                        row_dimensions[row + 1].Bottom);
                }
                else if (calculated_gap < 0)
                {
                    // For row 0, there is no previous row, so the grid height divided by the row
                    // count stands in for height1.
                    var height1 = row == 0 ? grid_dimensions.Height / row_dimensions.Count : row_dimensions[row - 1].Height;
                    var height2 = row_dimensions[row].Height;
                    var height_total = height1 + height2;

                    // The overlap is shared by height. With a gap of -6, height1 30 and height2
                    // 30, gap2 = round(-6 × 30/60) = -3, so the row ends 3 px higher and the next
                    // row starts at that bottom. Math.Round on decimal rounds halves to even.
                    var gap2 = Convert.ToInt32(Math.Round((decimal)calculated_gap * ((decimal)height2 / height_total)));

                    row_dimensions[row] = new Rectangle(
                        grid_dimensions.Left,
                        row_dimensions[row].Top,
                        grid_dimensions.Width,
                        row_dimensions[row].Height + gap2);

                    row_dimensions[row + 1] = Rectangle.FromLTRB(
                        grid_dimensions.Left,
                        row_dimensions[row].Bottom,
                        grid_dimensions.Right,
                        row_dimensions[row + 1].Bottom);
                }
            }
        }

        // The first column reaches the grid's left edge and the last column its right edge; every
        // column spans the full enlarged height.
        if (column_dimensions.Count > 0)
        {
            // The left can limit us to what is in grid_dimensions, but the bottom should be allowed to extend to the full height
            column_dimensions[0] = Rectangle.FromLTRB(grid_dimensions.Left, grid_dimensions.Top, column_dimensions[0].Right, grid_dimensions.Bottom);
            column_dimensions[column_dimensions.Count - 1] = Rectangle.FromLTRB(
                column_dimensions[column_dimensions.Count - 1].Left,
                grid_dimensions.Top,
                grid_dimensions.Right,
                grid_dimensions.Bottom);

            // fix column overlaps
            for (int column = 0; column < column_dimensions.Count - 1; column++)
            {
                calculated_gap = column_dimensions[column + 1].Left - column_dimensions[column].Right;
                _logger.LogDebug($"Column {column} - Space Available {calculated_gap}");

                // A positive gap is split by halving as for rows. For an overlap, the left
                // column's right edge is pulled back to the next column's left edge, and the next
                // column keeps its left edge.
                if (calculated_gap > 0)
                {
                    calculated_gap /= 2;
                    column_dimensions[column] = new Rectangle(column_dimensions[column].Left, grid_dimensions.Top,
                        column_dimensions[column].Width + calculated_gap, grid_dimensions.Height);
                    column_dimensions[column + 1] = Rectangle.FromLTRB(column_dimensions[column].Right,
                        grid_dimensions.Top,
                        column_dimensions[column + 1].Right, grid_dimensions.Bottom);
                }
                else if (calculated_gap < 0)
                {
                    // cells too close and stop clicking properly
                    column_dimensions[column] = Rectangle.FromLTRB(column_dimensions[column].Left, grid_dimensions.Top,
                        column_dimensions[column + 1].Left, grid_dimensions.Bottom);
                }
            }
        }

        // Only the line lists are updated; cells keep their old rectangles until
        // RefreshCellContents rebuilds them.
        ReapplyCellDimensions(column_dimensions, row_dimensions);

        return true;
    }

    /// <summary>
    /// Clamp gets the column's two current lines as bounds. Results narrower than 6 px fall back to
    /// those lines.
    /// </summary>
    private Rectangle GetLimitedColumnDimensions(int left, int top, int right, int bottom, int limit_left,
        int limit_right)
    {
        left = left.Clamp(limit_left, limit_right);
        right = right.Clamp(limit_left, limit_right);

        if (right - left < 6)
        {
            // column width is too thin - reset to limits
            left = limit_left;
            right = limit_right;
        }

        return Rectangle.FromLTRB(left, top, right, bottom);
    }

    /// <summary>
    /// row_dimensions holds one rectangle per row, so the first rectangle's top and every
    /// rectangle's bottom fill exactly the RowCount+1 row lines. Column lines are written the same
    /// way, except while saved columns are in use, so saved columns never move here; row lines move
    /// even when UsingSavedRows is set.
    /// </summary>
    private void ReapplyCellDimensions(List<Rectangle> column_dimensions, List<Rectangle> row_dimensions)
    {
        if (row_dimensions.Count > 0)
        {
            RowLocations[0] = row_dimensions[0].Top;

            for (int row = 0; row < row_dimensions.Count; row++)
            {
                RowLocations[row + 1] = row_dimensions[row].Bottom;
            }
        }

        if (!UsingSavedColumns && column_dimensions.Count > 0)
        {
            ColumnLocations[0] = column_dimensions[0].Left;

            for (int column = 0; column < column_dimensions.Count; column++)
            {
                ColumnLocations[column + 1] = column_dimensions[column].Right;
            }
        }
    }

    public List<Rectangle> ColumnDimensions()
    {
        if (ColumnCount < 1)
        {
            return new List<Rectangle>(0);
        }

        var dimensions = new List<Rectangle>(ColumnCount);
        var top = RowLocations[0];
        var height = 1 + RowLocations.Last() - RowLocations[0];

        for (int column = 0; column < ColumnCount - 1; column++)
        {
            dimensions.Add(new Rectangle(ColumnLocations[column], top,
                ColumnLocations[column + 1] - ColumnLocations[column], height));
        }

        dimensions.Add(new Rectangle(ColumnLocations[ColumnCount - 1], top,
            1 + ColumnLocations[ColumnCount] - ColumnLocations[ColumnCount - 1], height));

        return dimensions;
    }

    /// <summary>
    /// Counterpart of ColumnDimensions for rows: each row spans the first to last column line. The
    /// last row's height and every width include the closing line.
    /// </summary>
    public List<Rectangle> RowDimensions()
    {
        if (RowCount < 1)
        {
            return new List<Rectangle>(0);
        }

        var dimensions = new List<Rectangle>(RowCount);
        var left = ColumnLocations[0];
        var width = 1 + ColumnLocations.Last() - ColumnLocations[0];

        for (int row = 0; row < RowCount - 1; row++)
        {
            dimensions.Add(new Rectangle(left, RowLocations[row], width, RowLocations[row + 1] - RowLocations[row]));
        }

        dimensions.Add(new Rectangle(left, RowLocations[RowCount - 1], width,
            1 + RowLocations[RowCount] - RowLocations[RowCount - 1]));

        return dimensions;
    }

    /// <summary>
    /// Only a lone "-" narrower than the average character is widened. A width of 4 against an
    /// average of 10 passes (10-4)/2 = 3 to Inflate. Any other word's gap is its own left and
    /// right, and Start is floored at 0 after widening.
    /// </summary>
    internal Gap GetWordGap(RecognitionWord word, int average_char_width)
    {
        var word_dimensions = word.Area;
        var gap = new Gap(word_dimensions.Left, word_dimensions.Right);

        if (word.Text == "-" && word_dimensions.Width < average_char_width)
        {
            gap.Inflate((average_char_width - word_dimensions.Width) / 2);
            if (gap.Start < 0)
                gap.Start = 0;
        }

        return gap;
    }

    /// <summary>
    /// The order is needed: bounds come from the lines, cells are rebuilt for the current counts
    /// before getting rectangles, and grid words are re-picked before being filed, because Contents
    /// indexes GridWords. Pass false to keep a GridDimensions already set elsewhere. Return values
    /// of the steps are not checked.
    /// </summary>
    internal void RefreshCellContents(bool update_grid_boundary = true)
    {
        if (update_grid_boundary)
        {
            RefreshGridDimensions();
        }

        ResetCells();
        CalculateCellDimensions();
        RefreshGridWords();
        CalculateCellContents();
    }
}
