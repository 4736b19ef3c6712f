/*
 * Finds data rows of a recognised line-item grid that look like continuations of the row above,
 * then removes them and refreshes the cell contents. OrphanRows records the cell text lengths and
 * average font size of each data row, splits the columns into long-text and short-text ones, and
 * flags partly filled rows whose short-text columns are mostly blank and that follow a fuller row.
 * Both methods catch and log any exception: OrphanRows signals failure with null, and Merge with
 * false.
 */
using PriraTor.Configuration.Models;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Core.LineItems
{
    public static class OrphanRowMerger
    {
        /// <summary>
        /// Returns true when the scan succeeded, whether or not any row was removed, and false when
        /// OrphanRows failed or removal threw.
        /// </summary>
        internal static bool Merge(GridRecognitionResults grid_recognition_results, GridInputDocumentConfiguration matched_document, ILogger logger)
        {
            try
            {
                var orphans = OrphanRows(grid_recognition_results, matched_document, logger);

                if (orphans == null)
                    return false;

                if (orphans.Count > 0)
                {
                    // Removes rows from the highest index down, so that if a removal shifts later
                    // rows up, the indices still waiting to be removed keep pointing at the right
                    // rows.
                    foreach (var r in orphans.OrderByDescending(r => r.Value))
                    {
                        grid_recognition_results.RemoveRow(r);
                    }

                    grid_recognition_results.RefreshCellContents(false);
                }

                return true;

            }
            catch (Exception e)
            {
                logger.LogError("{ex}", e);
            }

            return false;
        }

        /// <summary>
        /// Returns the absolute grid indices of suspected orphan rows, header included. It returns
        /// an empty list when the grid is too small or shows no usable blank pattern, and null on
        /// any exception, including an invalid ignore-row regex.
        /// </summary>
        internal static List<AnnotationRowLineIndex> OrphanRows(GridRecognitionResults grid_recognition_results, GridInputDocumentConfiguration matched_document, ILogger logger)
        {
            try
            {
                // Data rows start at grid row 1 when there is a header. The per-row lists below
                // are indexed from the first data row, so grid row = list index + this offset.
                var line_item_table_has_header = grid_recognition_results.HasHeader ? 1 : 0;

                //It must have at least two data rows and two columns
                if (grid_recognition_results.RowCount < 2 + line_item_table_has_header || grid_recognition_results.ColumnCount < 2)
                {
                    return new List<AnnotationRowLineIndex>(0);
                }

                var col_max_text_length = new int[grid_recognition_results.ColumnCount].ToList();

                var row_blank_cells = new List<List<int>>(grid_recognition_results.RowCount);
                var row_filled_cells = new List<List<int>>(grid_recognition_results.RowCount);

                var suspect_blank_row_count = 0;
                var col_blank_cell_count = Enumerable.Repeat(0, grid_recognition_results.ColumnCount).ToList();
                var col_filled_cell_count = Enumerable.Repeat(0, grid_recognition_results.ColumnCount).ToList();
                var average_font_sizes = new List<double>(grid_recognition_results.RowCount);

                for (var row_index = line_item_table_has_header; row_index < grid_recognition_results.RowCount; row_index++)
                {
                    // Average font size over every word in every cell of the row; a row with no
                    // words averages 0.
                    average_font_sizes.Add(Enumerable.Range(0, grid_recognition_results.ColumnCount)
                        .SelectMany(c => grid_recognition_results[new OcrCellPosition(new OcrColumnIndex(c), new OcrRowIndex(row_index))].Contents.Select(w => grid_recognition_results.GridWords[w].FontSize)).DefaultIfEmpty(0).Average());

                    var blankrow = new List<int>(grid_recognition_results.ColumnCount);
                    var fillrow = new List<int>(grid_recognition_results.ColumnCount);

                    for (int col = 0; col < grid_recognition_results.ColumnCount; col++)
                    {
                        var cell_length = grid_recognition_results[new OcrCellPosition(new OcrColumnIndex(col), new OcrRowIndex(row_index))].Text.Length;

                        if (cell_length > col_max_text_length[col])
                            col_max_text_length[col] = cell_length;

                        if (cell_length == 0)
                        {
                            col_blank_cell_count[col]++;
                            blankrow.Add(col);
                            // Counts blank cells, not rows, so a single blank cell anywhere in the
                            // grid keeps the scan going.
                            suspect_blank_row_count++;
                        }
                        else
                        {
                            col_filled_cell_count[col]++;
                            fillrow.Add(col);
                        }
                    }

                    row_blank_cells.Add(blankrow);
                    row_filled_cells.Add(fillrow);
                }

                //No blank rows? Exit early
                if (suspect_blank_row_count == 0)
                {
                    return new List<AnnotationRowLineIndex>(0);
                }

                var long_text_cols = new List<int>(col_max_text_length.Count);
                var short_text_cols = new List<int>(col_max_text_length.Count);

                for (int col_index = 0; col_index < col_max_text_length.Count; col_index++)
                {
                    // A column whose longest text exceeds 10 characters counts as long-text: a
                    // longest value of 11 characters qualifies, one of 10 does not.
                    if (col_max_text_length[col_index] > 10)
                    {
                        long_text_cols.Add(col_index);
                    }
                    else
                    {
                        short_text_cols.Add(col_index);
                    }
                }

                //no tables with blank row?
                if (col_blank_cell_count.Count(blank_cells => blank_cells > 0 && blank_cells < row_blank_cells.Count) == 0)
                {
                    // Reached when every column is blank in either all data rows or none, so no
                    // column shows the partial blanks that an orphan row leaves.
                    return new List<AnnotationRowLineIndex>(0);
                }

                // Both kinds of column are required, because orphans are judged by the blanks in
                // the short-text columns.
                if (long_text_cols.Count == 0 || short_text_cols.Count == 0)
                {
                    return new List<AnnotationRowLineIndex>(0);
                }

                // Sets how many short-text columns an orphan may still have filled: 5 short
                // columns give 5 / 2 = 2, while 2 or fewer give 0, so all of them must be blank.
                var max_blanks_in_short_text_cols = short_text_cols.Count > 2 ? short_text_cols.Count / 2 : 0;


                var suspect_rows = new List<AnnotationRowLineIndex>(row_blank_cells.Count);
                // Becomes true once a row has been seen that an orphan could attach to. A flagged
                // orphan leaves it true, so consecutive orphans all attach. An orphan-like first
                // data row also sets it, so that row is kept and later rows can attach to it.
                var prev_row_is_full = false;

                for (int i = 0; i < row_blank_cells.Count; i++)
                {
                    if (row_blank_cells[i].Count > 0 && row_filled_cells[i].Count > 0)
                    {
                        // Only rows with both blank and filled cells get here. With a threshold of
                        // 2, a row with 3 short-text columns filled is treated as a full row
                        // instead.
                        if (short_text_cols.Intersect(row_filled_cells[i]).ToList().Count <= max_blanks_in_short_text_cols)
                        {
                            if (prev_row_is_full)
                            {
                                var blank_areas_match = false;
                                var font_height_too_large = false;

                                // A row whose average font size exceeds the previous row's by 20%
                                // of its own size or more fails the blank match. For example, 12
                                // after 10 gives 2, which is below 2.4, so it passes; 13 after 10
                                // gives 3 against 2.6, so it fails.
                                if (average_font_sizes[i] - average_font_sizes[i - 1] < 0.2 * average_font_sizes[i])
                                {
                                    // Every column that is blank in the previous row must also be
                                    // blank in this row; columns that are blank only here do not
                                    // matter.
                                    blank_areas_match = row_blank_cells[i].Intersect(row_blank_cells[i - 1]).ToList().Count == row_blank_cells[i-1].Count;
                                }
                                else
                                {
                                    font_height_too_large = true;
                                }

                                //if the row is not ignored by the settings, merge it anyway
                                if (!blank_areas_match && matched_document != null && !RowIsIgnored(new OcrRowIndex(i + line_item_table_has_header), grid_recognition_results, matched_document ))
                                {
                                    // Overrides both a blank-pattern mismatch and a failed font
                                    // check whenever a matched document is given and none of its
                                    // ignore patterns match this row.
                                    blank_areas_match = true;
                                    logger.LogDebug("Continuing to merge suspect orphan data row {RowNumber} with the previous row as it is not ignored by the settings for input document {DocumentName}", i+1, matched_document.Name);
                                }

                                if (blank_areas_match)
                                {
                                    // Stored as an absolute grid row by adding back the header
                                    // offset.
                                    suspect_rows.Add(new AnnotationRowLineIndex(i + line_item_table_has_header));
                                }
                                else if (font_height_too_large)
                                {
                                    logger.LogDebug("Not merging data row {RowNumber} with the previous row as it font size {FontSize}pts is larger than {FontSizeMax}pts",i+1, average_font_sizes[i], average_font_sizes[i]-1);
                                }

                            }
                            else
                            {
                                //If the first line is an orphan than skip it
                                prev_row_is_full = i == 0;
                            }
                        }
                        else
                        {
                            // More short-text columns are filled than an orphan may have, so this
                            // row becomes the new full row.
                            prev_row_is_full = true;
                        }
                    }
                    else
                    {
                        // A fully filled row sets the flag, while a fully blank row leaves it
                        // unchanged, so a blank row neither starts nor breaks a chain.
                        prev_row_is_full |= row_filled_cells[i].Count > 0; //the first row could be all blanks then non balnks
                    }
                }

                return suspect_rows;
            }
            catch (Exception e)
            {
                logger.LogError("{ex}", e);
            }

            return null;
        }

        /// <summary>
        /// True when either a column-specific ignore pattern or the document-wide ignore pattern
        /// matches the row; row_index is an absolute grid row.
        /// </summary>
        private static bool RowIsIgnored(OcrRowIndex row_index, GridRecognitionResults grid_recognition_results, GridInputDocumentConfiguration matched_document)
        {
            return RowIsIgnoredDueToColumnValue(row_index, grid_recognition_results, matched_document)
                   || RowIsIgnoredDueToAnyValue(row_index, grid_recognition_results, matched_document);
        }

        /// <summary>
        /// Tests configured column i against the text of grid column i in that row,
        /// case-insensitively; configured columns with an empty pattern are skipped.
        /// </summary>
        private static bool RowIsIgnoredDueToColumnValue(OcrRowIndex row_index, GridRecognitionResults grid_recognition_results, GridInputDocumentConfiguration matched_document)
        {
            return Enumerable.Range(0, matched_document.Columns.Count)
               .Where(i => !string.IsNullOrEmpty(matched_document.Columns[i].IgnoreRowPattern))
               .Any(i => Regex.IsMatch(grid_recognition_results[new OcrCellPosition(new OcrColumnIndex(i), row_index)].Text, matched_document.Columns[i].IgnoreRowPattern, RegexOptions.IgnoreCase));
        }

        /// <summary>
        /// Joins the texts of the row's first Columns.Count grid cells with single spaces and tests
        /// the document-wide pattern against that string, case-insensitively; an empty pattern
        /// never matches.
        /// </summary>
        private static bool RowIsIgnoredDueToAnyValue(OcrRowIndex row_index, GridRecognitionResults grid_recognition_results, GridInputDocumentConfiguration matched_document)
        {
            return !string.IsNullOrEmpty(matched_document.IgnoreRowPattern)
                   && Regex.IsMatch(
                       string.Join(" ", Enumerable.Range(0, matched_document.Columns.Count)
                           .Select(i => grid_recognition_results[new OcrCellPosition(new OcrColumnIndex(i), row_index)].Text)), matched_document.IgnoreRowPattern, RegexOptions.IgnoreCase);
        }
    }
}
