using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Settings.Models;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Drawing.Extensions;
using PriraTor.Pdf;
using PriraTor.Primitives.Extensions;
using PriraTor.Recognition.Text;
using PriraTor.Text;
using Microsoft.Extensions.Logging;
using Rectangle = System.Drawing.Rectangle;

namespace PriraTor.Core.LineItems;

public static partial class LineItemsUtil
{
    /// <summary>
    /// Projects the saved column positions onto this image using header words that matched a saved
    /// word location. Fewer than two such words leaves the list empty. Always returns true; the
    /// outcome is in SavedColumnLocations and MovedSavedColumns.
    /// </summary>
    private static bool ComputeScaledColumns(
        InputDocumentMatch match,
        GridRecognitionResults grid_recognition_results,
        ILogger logger)
    {
        List<int> column_locations = [];
        bool moved_columns = false;

        if (match.Document.ColumnLocations.Any())
        {
            // Keep only words whose column has a saved location at their word index, and where
            // that location is above -1. Every lookup below assumes this.
            List<HeaderWordMatch> matched_words = [.. match.WordMap.Where(h =>
                h.MatchColumn != -1 &&
                match.Document.Columns[h.MatchColumn].WordLocations.Count > h.MatchWordIndex &&
                match.Document.Columns[h.MatchColumn].WordLocations[h.MatchWordIndex] > -1)];
            if (matched_words.Count > 1)
            {
                //Find the column that header starts at
                int leftmost_left = matched_words.Min(h => h.Word.Left);
                int rightmost_left = matched_words.Max(h => h.Word.Left);
                HeaderWordMatch leftmost_word = matched_words.First(h => h.Word.Left == leftmost_left);
                HeaderWordMatch rightmost_word = matched_words.First(h => h.Word.Left == rightmost_left);
                decimal document_leftmost_location = match.Document.Columns[leftmost_word.MatchColumn].WordLocations[leftmost_word.MatchWordIndex]; //Of the word found the furthest left in the grid
                decimal document_rightmost_location = match.Document.Columns[rightmost_word.MatchColumn].WordLocations[rightmost_word.MatchWordIndex];
                List<decimal> columns_per_pixel_scale_factors = [];
                // Each word except the leftmost gives one pixels-per-document-unit ratio. It is
                // measured from whichever anchor word is farther away, because a longer baseline
                // gives a steadier ratio.
                foreach (HeaderWordMatch hwMatch in matched_words)
                {
                    if (hwMatch != leftmost_word)
                    {
                        decimal wordDocumentLocation =
                            match.Document.Columns[hwMatch.MatchColumn].WordLocations[hwMatch.MatchWordIndex];
                        /*
                         * The distance of this word from the leftmost left will be up to the width of the document (less the width of one word and any preceding words).
                         * We can get this as a ratio by dividing by the document location of this word - the leftmost word. We now have a ratio of pixel distance from leftmost left to document distance.
                         * If we then multiply this by the distance of any document column from the leftmost word, we'll get a pixel distance from leftmost_left for column line.
                         */
                        if (Math.Abs(hwMatch.Word.Left - leftmost_left) >= Math.Abs(hwMatch.Word.Left - rightmost_left))
                        {
                            //Measured from leftmost
                            columns_per_pixel_scale_factors.Add((decimal)(hwMatch.Word.Left - leftmost_left) / (wordDocumentLocation - document_leftmost_location));
                        }
                        else
                        {
                            //Measured from rightmost
                            columns_per_pixel_scale_factors.Add((decimal)(hwMatch.Word.Left - rightmost_left) / (wordDocumentLocation - document_rightmost_location));
                        }
                    }
                }

                // Worked example: leftmost word at 100 px with saved location 10, rightmost at 700
                // px with location 70, giving a factor of 10 px per unit.
                decimal average_scale_factor = columns_per_pixel_scale_factors.Average();
                //Any column distance can at most be the document width less the width of the word at the end
                List<decimal> document_column_locations = match.Document.ColumnLocations;
                foreach (decimal column_location in document_column_locations)
                {
                    // Each column line is projected from both anchors and the two results are
                    // averaged. With the example, a column saved at 40 gives 100+300 from the left
                    // and 700-300 from the right, so 400 either way.
                    decimal left_line_location = leftmost_left + ((column_location - document_leftmost_location) * average_scale_factor);
                    decimal right_line_location = rightmost_left + ((column_location - document_rightmost_location) * average_scale_factor);
                    int line_location = decimal.ToInt32(Math.Round((left_line_location + right_line_location) / 2));
                    column_locations.Add(line_location);
                }

                // If any column lines are outside the image we need to tweak them
                if (column_locations.Any(x => x < 0 || x >= grid_recognition_results.ImageDimensions.Width))
                {
                    logger.LogInformation("Scaled grid has stretched off the image - resetting columns to saved values with no scaling");
                    // Fallback treats saved locations as percentages of the image width. For
                    // example, 50 on an image 1001 px wide gives 500.
                    column_locations = document_column_locations
                        .Select(x => decimal.ToInt32(Math.Round(x / 100 * (grid_recognition_results.ImageDimensions.Width - 1))))
                        .ToList();
                }

                // Only the outer lines are clamped here. Inner lines are repaired by the loop
                // below, which treats the first and last lines as good.
                if (column_locations.Count > 0)
                {
                    //Fix column lines up
                    if (column_locations[0] < 0)
                    {
                        logger.LogWarning($"Fixing invalid first column line #{1} - was at {column_locations[0]} now at {grid_recognition_results.GridDimensions.Left}");
                        column_locations[0] = grid_recognition_results.GridDimensions.Left;
                    }

                    if (column_locations[^1] >= grid_recognition_results.ImageDimensions.Width)
                    {
                        logger.LogWarning($"Fixing invalid last column line #{column_locations.Count} - was at {column_locations[^1]} now at {grid_recognition_results.GridDimensions.Right}");
                        column_locations[^1] = grid_recognition_results.GridDimensions.Right;
                    }

                    //If we have too many or too few lines we can try to fix by providing an average location between good lines - taking first line and last line as good
                    int last = column_locations[^1];
                    int good_col = 0;
                    for (int i = 1; i < column_locations.Count; i++)
                    {
                        // A line is good if it leaves at least one pixel per column back to the
                        // previous good line, and at least one pixel per remaining column before
                        // the last line.
                        if (column_locations[i] >= column_locations[good_col] + (i - good_col) &&
                            column_locations[i] <= last - (column_locations.Count - (i + 1)))
                        {
                            //Found good line
                            for (int fix_col = good_col + 1; fix_col < i; fix_col++)
                            {
                                int col_size = Math.Max(1, (column_locations[i] - column_locations[good_col]) / (i - good_col));
                                logger.LogWarning($"Providing average location from invalid column line #{fix_col + 1} - was at {column_locations[fix_col]} now at {column_locations[fix_col - 1] + col_size}");
                                column_locations[fix_col] = column_locations[fix_col - 1] + col_size;
                                moved_columns = true;
                            }
                            good_col = i;
                        }
                    }
                }
            }
        }

        grid_recognition_results.SavedColumnLocations = column_locations;
        grid_recognition_results.MovedSavedColumns = moved_columns;
        return true;
    }

    /// <summary>
    /// Removes any words that match columns incorrectly - matching a further column then a preceding word.
    /// </summary>
    private static void RemoveBadMatches(List<HeaderWordMatch> word_map, ILogger logger)
    {
        int last_match_col = -1; // Last column we saw with a match
        int column = 0; //Start at 0, expecting an increasing column index so start with the first
        // The first pass walks words in word-map order, so header words are expected to arrive
        // left to right with non-decreasing column indexes.
        foreach (HeaderWordMatch match in word_map.Where(w => w.MatchColumn != -1))
        {
            /*
             * We check for two things
             * 1. A decreasing column index compared to the last - this means we're not matching to the furthest column to the right, or we're not matching on L-R succession which should never happen
             * 2. A flat column index between two words matching to the same column - we can only have one match to a column (per word to match) like this. This normally happens where we find a 'blank' column line that doesn't match in the table - such as a column that only has one or two items in - like close
             */
            if (match.MatchColumn < column || (match.Position.ColumnIndex.Value == last_match_col && match.MatchColumn != column))
            {
                logger.LogDebug($"Bad column match '{match.Word.Text}' = {match.MatchColumn}");
                match.Unmatch();
            }
            else
            {
                logger.LogDebug($"Match '{match.Text}' = {match.MatchColumn}");
                column = match.MatchColumn;
                last_match_col = match.Position.ColumnIndex.Value; //Store the position
            }
        }

        //Second pass - removes bad matches on a per column basis
        column = -1;
        int last_match = -1;
        // The second pass groups matches by column in reading order: row, then position column,
        // then sub-index. That way the first match in reading order for a column is kept.
        foreach (HeaderWordMatch match in word_map.Where(w => w.MatchColumn != -1)
            .OrderBy(w => w.MatchColumn)
            .ThenBy(w => w.Position.RowIndex.Value)
            .ThenBy(w => w.Position.ColumnIndex.Value)
            .ThenBy(w => w.PositionSubIndex))
        {
            //Where a column is matched more than once, remove any matches after the first
            if (column == match.MatchColumn && last_match >= match.MatchWordIndex)
            {
                logger.LogDebug($"Bad word match '{match.Word.Text}' = {match.MatchColumn}");
                match.Unmatch();
            }
            else
            {
                column = match.MatchColumn;
                last_match = match.MatchWordIndex;
            }
        }
    }

    /// <summary>
    /// Returns a 0-100 confidence plus the text as corrected towards expected_text. A null text
    /// means the word was rejected on length.
    /// </summary>
    private static WordConfidence GetHeaderWordConfidence(RecognitionWord word, string expected_text, decimal confidence_threshold, ILogger logger)
    {
        // Rejects words whose length differs by more than 2 and by more than the shorter length.
        // For example, "Qty" against "Quantity" differs by 5, which is more than 3, so it scores
        // 0.
        int def = Math.Abs(word.Text.Length - expected_text.Length);
        if (def > 2 && def > Math.Min(word.Text.Length, expected_text.Length))
        {
            return new WordConfidence(0, null);
        }

        if (word.Text == expected_text)
        {
            return new WordConfidence(100, expected_text);
        }

        // A word that differs only by case, in the way the check below allows, scores at least the
        // threshold so it is never rejected.
        if (OcrTextCaseIsFlipped(word.Text, expected_text))
        {
            return new WordConfidence(Math.Max(99, confidence_threshold), expected_text);
        }

        //Attempt to match a mis-identified word
        int pos = 0;
        StringBuilder improved = new(expected_text.Length + 2);
        int extras = 0;
        foreach (RecognitionLetter letter in word.Letters)
        {
            // Letters past the end of expected_text are appended unchanged and lower the final
            // score.
            if (pos >= expected_text.Length || letter.Character == expected_text[pos])
            {
                improved.Append(letter.Character);
            }
            else
            {
                string expected_char = expected_text[pos].ToString();
                if (letter.AlternateCharacters?.Contains(expected_char) == true)
                {
                    improved.Append(expected_char);
                }
                else
                {
                    //This letter might be multiple letters (ij match 'u' for example)
                    string best_match = null;
                    decimal best_confidence = 0;
                    // Only multi-character alternates are tried here. Single-character ones were
                    // already checked by the Contains test above.
                    foreach (string alt in letter.AlternateCharacters?.Where(a => a.Length > 1) ?? [])
                    {
                        string dest_text = expected_text.Substring(pos, Math.Min(expected_text.Length - pos, alt.Length));
                        decimal conf = LevenshteinDistance.ComputeConfidence(alt, dest_text, StringComparison.CurrentCulture);
                        if (string.IsNullOrEmpty(best_match) || conf > best_confidence)
                        {
                            best_match = alt;
                            best_confidence = conf;
                            if (best_confidence == 100)
                            {
                                break;
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(best_match))
                    {
                        improved.Append(best_match);
                        // Skips the extra expected characters consumed by a multi-character
                        // alternate. The pos++ below accounts for the first one.
                        pos += best_match.Length - 1;
                    }
                    else if (letter.Character.ToString().Equals(expected_char, StringComparison.CurrentCultureIgnoreCase))
                    {
                        improved.Append(expected_char);
                        extras++;
                    }
                    else
                    {
                        improved.Append(letter.Character);
                    }
                }
            }
            pos++;
        }

        if (improved.ToString() != word.Text)
        {
            logger.LogDebug($"Word changed from '{word.Text}' to '{improved.ToString()}'");
        }

        string full_word = improved.ToString();
        // The final score compares the corrected text, not the raw OCR text, with the expected
        // text.
        return new WordConfidence(LevenshteinDistance.ComputeConfidence(full_word, expected_text, StringComparison.CurrentCulture), full_word);
    }
    
    /// <summary>
    /// True when the strings are equal ignoring case, and each one is either wholly lower-case and
    /// punctuation or has none of those characters. For example, "TOTAL" against "total" is true,
    /// but "Total" against "TOTAL" is false.
    /// </summary>
    private static bool OcrTextCaseIsFlipped(string expected_text, string found_text)
    {
        if (!expected_text.Equals(found_text, StringComparison.CurrentCultureIgnoreCase))
        {
            return false;
        }
        
        int expected_length = expected_text.Count(c => char.IsLower(c) || char.IsPunctuation(c));
        int found_length = found_text.Count(c => char.IsLower(c) || char.IsPunctuation(c));
        if (expected_length > 0 && expected_length < expected_text.Length || found_length > 0 && found_length < found_text.Length)
        {
            return false;
        }
        return true;
    }

    private static List<string> GetColumnWords(List<string> column_names)
    {
        // Splits on single spaces, so a double space produces an empty word.
        return [.. column_names.SelectMany(name => name.Split(' '))];
    }

    private static List<string> GetDocumentColumnNames(GridInputDocumentConfiguration input_document)
    {
        //Get full column names in order
        List<string> column_names = new(input_document.Columns.Count);
        for (int i = 0; i < input_document.Columns.Count; i++)
        {
            // A null name becomes empty so that indexes stay aligned with Columns.
            column_names.Add(input_document.Columns[i].Name ?? string.Empty);
        }
        return column_names;
    }

    /// <summary>
    /// Given a Grid Document definition - attempt to determine how many header rows the grid has based on whether words
    /// in from word locations are consecutive or not.
    /// </summary>
    private static int EstimateHeaderRowCount(GridInputDocumentConfiguration input_document)
    {
        int header_row_count = 1;
        for (int i = 0; i < input_document.Columns.Count; i++)
        {
            List<decimal> col_locs = input_document.Columns[i].WordLocations;
            int local_header_rows = 1;
            if (col_locs != null)
            {

                //Remove out zero-length locations (zones)
                col_locs = [.. col_locs.Where(l => l > 0)];
                for (int j = 1; j < col_locs.Count; j++)
                {
                    if (col_locs[j] <= col_locs[j - 1])
                    {
                        local_header_rows++;
                    }
                }
            }
            header_row_count = Math.Max(header_row_count, local_header_rows);

        }

        return header_row_count;
    }

    /// <summary>
    /// Finds the data rows below the header and cuts them off at the grid bottom. Returns false
    /// only if an exception was caught and logged.
    /// </summary>
    private static bool LocateGridRows(IGridProfileManager profile_manager, GridRecognitionResults grid_recognition_results,
        int max_width, decimal grid_bottom_whitespace, ILogger logger)
    {
        try
        {
            logger.LogInformation("Locating Rows");
            int grid_left = 0;
            int grid_right = max_width;
            GridInputDocumentConfiguration input_document = null;
            if (grid_recognition_results.UsingSavedColumns)
            {
                //If we're using saved columns we need to navigate the data within the columns - we don't need to worry about the left of the grid or where it starts in the image or anything.
                grid_left = grid_recognition_results.ColumnLocations[0];
                grid_right = grid_recognition_results.ColumnLocations[^1];
                // With saved columns, only words whose centre lies between the first and last
                // column line are kept.
                grid_recognition_results.GridWords = grid_recognition_results.GridWords.Where(w => w.Area.Center().X.IsBetween(grid_left, grid_right)).ToArray();

                input_document = profile_manager.InputDocuments.FindItem(grid_recognition_results.MatchedInputDocument.DocumentLink, logger);
            }
            else if(!grid_recognition_results.MatchedInputDocument.isEmpty)
            {
                input_document = profile_manager.InputDocuments.FindItem(grid_recognition_results.MatchedInputDocument.DocumentLink, logger);
            }

            GridSubResult data_rows = new(grid_recognition_results.GridWords
                .Except(grid_recognition_results.HeaderWords).ToList(), logger);

            data_rows.RemoveLowConfidenceRows();
            data_rows.CombineOverlappingRows();
            // This holds the index of the first data row to drop. -1 keeps every row and 0 drops
            // them all.
            int BottomWords = -1;
            if (input_document?.GridBottomWhitespace > 0)
            {
                // default value is overriden in document settings
                logger.LogDebug($"Overriding (default) grid bottom whitespace of {grid_bottom_whitespace} with document specific {input_document.GridBottomWhitespace}");
                grid_bottom_whitespace = input_document.GridBottomWhitespace;
            }

            if (!string.IsNullOrEmpty(input_document?.GridBottomPattern))
            {
                // An invalid pattern yields null, and the null checks then mean no row matches.
                Regex bottom_search = NewRegexNoThrow(input_document.GridBottomPattern, logger);
                BottomWords =
                    data_rows.Rows.FindIndex(r =>
                        bottom_search?.IsMatch(string.Join(" ", r.Words.Select(w => w.Text))) ?? false);
                if (BottomWords > -1)
                {
                    grid_recognition_results.BottomPatternFound = true;
                    grid_recognition_results.BottomLimit = !data_rows.Rows[BottomWords].ConfidentBounds.IsEmpty
                        ? data_rows.Rows[BottomWords].ConfidentBounds.Top
                        : data_rows.Rows[BottomWords].Bounds.Top;
                }
            }


            if (!string.IsNullOrEmpty(input_document?.LastPagePattern))
            {
                //Look for the last pattern
                GridSubResult page_rows = new(grid_recognition_results.PageWords.ToList(), logger);
                page_rows.RemoveLowConfidenceRows();
                page_rows.CombineOverlappingRows();
                Regex last_page_search = NewRegexNoThrow(input_document.LastPagePattern, logger);
                int match = page_rows.Rows.FindIndex(r => last_page_search?.IsMatch(string.Join(" ", r.Words.Select(w => w.Text))) ?? false);
                grid_recognition_results.MatchedLastPagePattern = match > -1;
            }

            //Set default grid type to strict rows if we know it is a form 
            if (input_document?.GridType == GridTypes.Form)
            {
                // Forms keep no OCR data rows at all.
                BottomWords = 0;
                grid_recognition_results.IgnoreOcrData = true;
            }

            if (BottomWords == -1)
            {
                // Compute the maximum row distance (space between rows) allowed
                /* Find the maximum letter height in the header words - these are likely larger.
                   We then move to the first data row, and compute the maximum letter height in the first row - this is likely smaller.
                 */
                int letter_height = grid_recognition_results.HeaderWords.SelectMany(w => w.Letters).Max(l => l.Area.Height);
                int rows_vertical_gap = data_rows.Rows.Count > 0 ? data_rows.Rows.First().ConfidentBounds.Top - grid_recognition_results.HeaderResult.Rows.Last().ConfidentBounds.Top : 0;

                //if the first row after the header is more the ten letter heights from the header, it is probably not within the grid (that is, we didn't find a data row)., In this case, we return an empty result.
                if (data_rows.Rows.Count > 0 && rows_vertical_gap < 10 * letter_height)
                {
                    if (data_rows.Rows.Count > 1)
                    {
                        // Allowed gap: the tallest letter in the first data row times max(1.1,
                        // whitespace - 1). For example, a height of 20 with whitespace 3 gives 40
                        // px.
                        decimal maximum_row_distance = data_rows.Rows.First().Words.SelectMany(w => w.Letters).Max(l =>
                            l.Area.Height) * Math.Max(1.1m, grid_bottom_whitespace - 1);

                        // If the GridZone is specified, the rows are not cut off at a whitespace gap
                        if (grid_recognition_results.GridZoneSpecified)
                        {
                            BottomWords = -1;
                        }
                        else
                        {
                            //Compute the row index where the next row is exceeding the maximum row distance
                            BottomWords = Enumerable.Range(0, data_rows.Rows.Count).Skip(1).FirstOrDefault(i =>
                                data_rows.Rows[i].ConfidentBounds.Top -
                                data_rows.Rows[i - 1].ConfidentBounds.Bottom >
                                maximum_row_distance);
                        }

                        if (BottomWords == 0)
                        {
                            BottomWords = -1;
                        }
                    }

                    // When any column has its own bottom pattern, only the whitespace bottom is
                    // recorded here and all rows are kept, so that column matching sees every data
                    // row.
                    if (input_document != null && Enumerable.Range(0, input_document.Columns.Count).Any(i =>
                            !string.IsNullOrEmpty(input_document.Columns[i].GridBottomPattern)))
                    {
                        //compute last good row - whitespace bottom is all we have at this point
                        if (BottomWords != -1)
                        {
                            grid_recognition_results.WhitespaceGridBottom = data_rows.Rows[BottomWords - 1].ConfidentBounds.Bottom;
                        }
                        else
                        {
                            grid_recognition_results.WhitespaceGridBottom = data_rows.Rows[^1].ConfidentBounds.Bottom;
                        }

                        //set bottom words to -1 so that we have DataRows as the input to the column matching
                        BottomWords = -1;
                    }
                }
                else
                {
                    BottomWords = 0;
                }
            }

            if (BottomWords != -1)
            {
                // Rows from BottomWords onwards are dropped, and the grid words are rebuilt from
                // the header plus the kept rows.
                data_rows.Rows.RemoveRange(BottomWords, data_rows.Rows.Count - BottomWords);
                grid_recognition_results.GridWords = grid_recognition_results.HeaderWords.Union(data_rows.Rows
                    .Take(BottomWords).SelectMany(r => r.Words)).ToArray();
            }

            // Row lines are the header top, the header bottom, and then the bottom of each data
            // row. The last of these becomes the grid bottom.
            List<int> row_locations = [
                grid_recognition_results.HeaderDimensions.Top,
                grid_recognition_results.HeaderDimensions.Bottom
            ];

            row_locations.AddRange(data_rows.Rows.Select(r => r.ConfidentBounds.Bottom));
            grid_recognition_results.RowLocations = row_locations;

            if (!grid_recognition_results.UsingSavedColumns)
            {
                // Without saved columns, the horizontal extent comes from the words that remain
                // after row trimming.
                grid_left = grid_recognition_results.GridWords.Min(w => w.Left);
                grid_right = grid_recognition_results.GridWords.Max(w => w.Area.Right);
            }

            grid_recognition_results.GridDimensions = Rectangle.FromLTRB(grid_left,
                grid_recognition_results.GridDimensions.Top,
                grid_right, row_locations.Last());

            return true;
        }
        catch (Exception ex)
        {
            //If there's an error - we do not want to crash here
            logger.LogError("{ex}", ex);
        }
        return false;
    }

    /// <summary>
    /// Returns null instead of throwing for a bad pattern, so callers must handle null.
    /// </summary>
    private static Regex NewRegexNoThrow(string pattern, ILogger logger)
    {
        try
        {
            return new Regex(pattern);
        }
        catch (ArgumentException ex)
        {
            logger.LogWarning("Creating regex failed - " + ex.Message);
        }
        catch (System.Exception ex)
        {
            logger.LogError("{ex}", ex);
        }
        return null;
    }

}
