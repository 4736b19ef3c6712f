using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Environment.Windows;
using PriraTor.Images;
using PriraTor.Images.Toolkits;
using PriraTor.Recognition.Text;
using PriraTor.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.LineItems
{
    /*
     * We know the format of the expected table.
     * We will use the header to determine table columns and rows.
     */
    public static partial class LineItemsUtil
    {
        private static bool ZoneIsUndersized(IOcrRecognitionLimits limits, ImageInfo image_info, Rectangle zone_area, ILogger logger)
        {
            // The minimum size depends on the image, so the same zone can pass for one image and
            // fail for another.
            var min_size = limits.MinimumSizeFor(image_info);
            // A zone that falls short in either height or width counts as too small.
            var zone_too_small = zone_area.Height < min_size.Height || zone_area.Width < min_size.Width;
            if (zone_too_small)
            {
                logger.LogInformation("Zone (L{L}, T{T}, R{R}, B{B}) is too small to OCR and needs to be at least {min_height} pixels high by {min_width} pixels wide", zone_area.Left, zone_area.Top, zone_area.Right, zone_area.Bottom, min_size.Height, min_size.Width);
            }
            return zone_too_small;
        }

        private static GridInputDocumentResult MatchHeaderToInputDocument(GridRecognitionResults grid_recognition_results, decimal confidence_threshold, List<GridInputDocumentConfiguration> input_documents, ILogger logger)
        {
            // This keeps words whose vertical extent overlaps the header band, including words
            // that only partly cross its top or bottom.
            var words = grid_recognition_results.GridWords.Where(w => w.Area.Bottom > grid_recognition_results.HeaderDimensions.Top &&
                w.Area.Top      < grid_recognition_results.HeaderDimensions.Bottom).ToList();

            // The words are sorted by position before GridSubResult groups them, because row and
            // column splitting works on ordered words.
            words.Sort(RecognitionWordStrictPositionComparer.Compare);

            var header = new GridSubResult(words, logger);

            foreach (var row in header.Rows)
            {
                logger.LogInformation($"Row Words: '{string.Join("','", row.Words.Select(w => w.Text))}'");

                if (row.Words.Count > 1)
                {
                    // These are distances between consecutive left edges, not the gaps between
                    // word boxes, and they are logged for diagnostics only.
                    var row_gaps = Enumerable.Range(0, row.Words.Count - 1).Select(i => (row.Words[i + 1].Left - row.Words[i].Left).ToString());

                    logger.LogDebug($"Row gaps: '{string.Join("','", row_gaps)}'");
                }
            }

            var columns = header.SplitToColumns();

            logger.LogInformation($"Column Words: '{string.Join("','", columns.Select(column => string.Join(" ", column.SelectMany(r => r.Words.Select(w => w.Text)))))}'");

            // The column words are flattened into one list for the quick Levenshtein pre-check, so
            // column boundaries play no part in that score.
            var column_words = columns.Select(c => c.SelectMany(r => r.Words.Select(w => w.Text)).ToList()).SelectMany(c => c).ToList();
            var matches      = new List<InputDocumentMatch>();
            var fuzzy_search = false;

            /*
             * The loop below gives us up to two passes. They are as follows
             *
             *  1. We do our match attempt against every input document with some word confidence, also trying to remove rows from the top and then from the bottom, provided that the match improves by removing rows.
             *
             *  It is likely that the tables are being split by horizontal lines.
             *  If the left most column is shorter than the other columns, then the first
             *  line has detected most of the left hand column as header with only a few rows of the left column tied up with the table.
             *
             *  If the bottom row is just a few very wide words then it can be removed without losing much when it is not part of the table.
             *
             *  2. If that fails, we try every input document regardless of its word confidence.
             */
            while (matches.Count == 0)
            {
                foreach (var input_document in input_documents)
                {
                    var expected_column_names = GetDocumentColumnNames(input_document);
                    var expected_words        = GetColumnWords(expected_column_names);

                    // This is the number of header rows expected for the document. Row trimming is
                    // attempted only when the found header has more rows than this.
                    var columns_count = EstimateHeaderRowCount(input_document);

                    var first_match_confidence = LevenshteinDistance.ComputeConfidence(column_words, expected_words, StringComparison.CurrentCulture);

                    // In the first pass, documents that share no words with the header are
                    // skipped. The fuzzy pass tries every document.
                    if (first_match_confidence > 0 || fuzzy_search)
                    {
                        logger.LogInformation($"Estimated {columns_count} rows for '{input_document.Name}' - {header.Rows.Count} found");
                        logger.LogInformation($"Word Confidence for '{input_document.Name}' is {first_match_confidence:0.0}%");

                        var confidence = CalculateInputDocumentHeaderMatch(input_document, confidence_threshold, columns, expected_column_names, out var word_map, out var expected_column_words, logger);

                        // A perfect match discards every earlier candidate, so only perfect
                        // matches can remain alongside it.
                        if (confidence == 100)
                        {
                            matches.Clear();
                        }
                        matches.Add(new InputDocumentMatch(input_document, confidence, word_map, expected_column_words, 0, 0));

                        /*
                         * Try removing different rows from the top and bottom of the table.
                         */
                        if (columns_count < header.Rows.Count)
                        {
                            var top_rows_skipped    = 1;
                            var bottom_rows_skipped = 0;

                            var loop = true;

                            while (loop)
                            {
                                loop = false;

                                logger.LogInformation($"Testing if match with '{input_document.Name}' is improved by removing {top_rows_skipped} rows from the top and {bottom_rows_skipped} rows from the bottom");

                                // GetRange keeps each column's rows between the skipped top and
                                // bottom rows. The skip counts only advance while rows remain
                                // above columns_count, which keeps the range count positive.
                                var reduced_columns = columns.Select(c => c.GetRange(top_rows_skipped, c.Count - (top_rows_skipped + bottom_rows_skipped))).ToList();

                                var reduced_confidence = CalculateInputDocumentHeaderMatch(input_document, confidence_threshold, reduced_columns, expected_column_names, out var updated_word_map, out var updated_expected_column_words, logger);

                                if (reduced_confidence > confidence)
                                {
                                    logger.LogInformation($"Match with '{input_document.Name}' was improved ({reduced_confidence:0.0}% > {confidence:0.0}%) by removing {top_rows_skipped} rows from the top and {bottom_rows_skipped} rows from the bottom");

                                    confidence = reduced_confidence;

                                    if (confidence == 100)
                                    {
                                        matches.Clear();
                                    }
                                    else
                                    {
                                        // This replaces this document's previous entry, which was
                                        // the last one added, so each document keeps only its best
                                        // trimmed variant.
                                        matches.RemoveAt(matches.Count - 1);
                                    }
                                    matches.Add(new InputDocumentMatch(input_document, confidence, updated_word_map, updated_expected_column_words, top_rows_skipped, bottom_rows_skipped));

                                    if (header.Rows.Count - (top_rows_skipped + bottom_rows_skipped) > columns_count)
                                    {
                                        /*
                                         * If rows were skipped and there are still more rows than expected, another pass is needed.
                                         */
                                        loop = true;
                                        // Once bottom trimming has started, only the bottom count
                                        // grows. The top count stays at the last value that
                                        // improved the match.
                                        if (bottom_rows_skipped == 0)
                                        {
                                            top_rows_skipped++;
                                        }
                                        else
                                        {
                                            bottom_rows_skipped++;
                                        }
                                    }
                                }
                                else
                                {
                                    if (bottom_rows_skipped == 0)
                                    {
                                        /*
                                         * If we did a single pass and that pass was to try removing rows from the top, try one pass removing from the bottom.
                                         */
                                        top_rows_skipped--;
                                        bottom_rows_skipped++;
                                        loop = true;
                                    }
                                }
                            }
                        }

                        if (confidence == 100)
                        {
                            // A perfect score stops checking further documents. The outer while
                            // then exits because matches is not empty.
                            break;
                        }
                    }
                    else
                    {
                        logger.LogDebug($"Word Confidence for '{input_document.Name}' is {first_match_confidence:0.0}%");
                    }
                }

                if (fuzzy_search)
                {
                    // In the fuzzy pass, zero-confidence entries are dropped so that an empty list
                    // ends the search rather than returning a useless match.
                    matches = matches.Where(m => m.Confidence > 0).ToList();
                }

                if (matches.Count == 0)
                {
                    /*
                     * If we haven't found a match, and we are not already doing a fuzzy search,
                     * and there is more than 1 row in the header, then try a fuzzy search.
                     *
                     * We then pick a match with more than 0% confidence.
                     */
                    if (!fuzzy_search && header.Rows.Count != 1)
                    {
                        fuzzy_search = true;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            var match = matches.OrderByDescending(m => m.Confidence).FirstOrDefault();

            if (match != null)
            {
                /*
                 * We work to scale columns so they match the size of the opened document.
                 */
                ComputeScaledColumns(match, grid_recognition_results, logger);

                // The header zones are rebuilt from matched words only when saved columns are not
                // in use, so saved column positions are never overwritten.
                if (!grid_recognition_results.UsingSavedColumns)
                {
                    /*
                     * We then compute the zones of the matched header columns.
                     */
                    grid_recognition_results.FuzzyHeaderZones = DetermineFuzzyHeaderZones(match);
                }

                /*
                 * Total length of the expected words in each column.
                 */
                var column_lengths = Enumerable.Repeat(0, match.Document.Columns.Count).ToList();

                /*
                 * Total length of the found words in each column.
                 */
                var found_column_lengths = Enumerable.Repeat(0, match.Document.Columns.Count).ToList();

                /*
                 * Determine confidence for each column using the greater of the expected and found lengths as weights.
                 *
                 * This keeps all column confidences less than or equal to their word confidences.
                 */
                var column_confidences = Enumerable.Repeat(0M, match.Document.Columns.Count).ToList();

                foreach (var w in match.ExpectedWords.Where(w => w.MatchColumn != -1))
                {
                    column_lengths[w.MatchColumn] += w.Text.Length;
                }

                foreach (var w in match.WordMap.Where(w => w.MatchColumn != -1))
                {
                    found_column_lengths[w.MatchColumn] += w.Word.Letters.Count;
                }

                // The weight is the larger of the expected and found lengths, so extra found
                // letters cannot push a column above its word confidences.
                var column_averages = column_lengths.Select((l, i) => Math.Max(l, found_column_lengths[i])).ToList();

                foreach (var w in match.WordMap.Where(w => w.MatchColumn != -1))
                {
                    // Each matched word adds its confidence weighted by its letter count over the
                    // column weight. For example, a column expecting 10 characters with one
                    // 8-letter word matched at 100 scores 100 * 8 / 10 = 80.
                    column_confidences[w.MatchColumn] += (w.Confidence * w.Word.Letters.Count) / column_averages[w.MatchColumn];
                }

                /*
                 * Edge Case, if a column has no words, add the confidence manually as 100%.
                 *
                 * One way this can happen is if inserting an extra column then removing it.
                 */
                for (var ic = 0; ic < column_confidences.Count; ic++)
                {
                    // A zero weight means nothing was expected or found for the column and the
                    // loop above added nothing, so it is reported as 100 rather than 0.
                    if (column_averages[ic] == 0)
                    {
                        column_confidences[ic] = 100;
                    }
                }

                /*
                 * If rows were skipped from the top, update the original grid regions so only the found rows are returned.
                 */
                if (match.TopRowsSkipped > 0)
                {
                    // The new top is the highest word in the trimmed map, matched or not. Grid and
                    // header words above it are discarded, and both rectangles keep their other
                    // edges.
                    var grid_top = match.WordMap.Min(w => w.Word.Top);

                    /*
                     * Remove the grid words from the rows that were skipped.
                     *
                     * This could be a small or large amount of words.
                     */
                    grid_recognition_results.GridWords = grid_recognition_results.GridWords.Where(w => w.Area.Top >= grid_top).ToArray();

                    /*
                     * Remove header words from the rows that were skipped.
                     */
                    grid_recognition_results.HeaderWords = grid_recognition_results.HeaderWords.Where(w => w.Area.Top >= grid_top).ToArray();

                    grid_recognition_results.GridDimensions = Rectangle.FromLTRB(grid_recognition_results.GridDimensions.Left, grid_top, grid_recognition_results.GridDimensions.Right, grid_recognition_results.GridDimensions.Bottom);

                    grid_recognition_results.HeaderDimensions = Rectangle.FromLTRB(grid_recognition_results.HeaderDimensions.Left, grid_top, grid_recognition_results.HeaderDimensions.Right, grid_recognition_results.HeaderDimensions.Bottom);
                }

                /*
                 * If rows were skipped from the bottom, trim the header to the lowest matched word.
                 */
                if (match.BottomRowsSkipped > 0)
                {
                    // The header is cut at the lowest word in the trimmed map. Grid words are left
                    // unchanged because the table body continues below the header.
                    var header_bottom = match.WordMap.Max(w => w.Word.Area.Bottom);

                    grid_recognition_results.HeaderWords = grid_recognition_results.HeaderWords.Where(w => w.Area.Bottom <= header_bottom).ToArray();

                    grid_recognition_results.HeaderDimensions = Rectangle.FromLTRB(grid_recognition_results.HeaderDimensions.Left, grid_recognition_results.HeaderDimensions.Top, grid_recognition_results.HeaderDimensions.Right, header_bottom);
                }

                // Column results are indexed by the document's column order, in line with the
                // MatchColumn values used above.
                return new GridInputDocumentResult(new GridDocumentLink(match.Document.Uid, match.Document.Name), match.Confidence, column_confidences.Select((c, i) => new ColumnResult(i, c)).ToArray());
            }

            return GridInputDocumentResult.EmptyResult();
        }

        private static decimal CalculateInputDocumentHeaderMatch(GridInputDocumentConfiguration input_document, decimal confidence_threshold, List<List<GridRowResult>> columns, List<string> expected_column_names, out List<HeaderWordMatch> word_map, out List<ExpectedWordMatch> expected_column_words, ILogger logger)
        {
            /*
             * Create a map of all words from the header to the column headers in the selected document.
             *
             * Contains a reference to the Uid of the column the word belongs to.
             */
            word_map = columns.SelectMany((w, i) => w.SelectMany(r => r.Words.Select(word => new HeaderWordMatch(word, -1, -1, 0)))).ToList();

            // A local copy is needed because C# lambdas cannot capture out parameters. It refers
            // to the same list, so changes made through it update word_map.
            var word_map_copy = word_map;

            /*
             * Expected Column words
             */
            expected_column_words = expected_column_names.SelectMany((c, i) => ExpectedWordMatch.Build(c, i)).Where(w => w.Text.Length > 0).ToList();

            /*
             * Pass 1 - Attempt an exact string match
             */
            foreach (var column_word in expected_column_words)
            {
                // Only unclaimed found words are eligible, so each found word matches at most one
                // expected word. A repeated expected word takes the next identical found word.
                var word = word_map_copy.FirstOrDefault(w => w.MatchColumn == -1 && w.Word.Text == column_word.Text);

                if (word != null)
                {
                    word.MatchColumn    = column_word.MatchColumn;
                    word.MatchWordIndex = column_word.MatchWordIndex;
                    word.Confidence     = 100;
                    continue;
                }

                logger.LogDebug($"Unmatched (exact) '{column_word.Text}'");
            }
            // RemoveBadMatches runs after every pass, so words it releases can be claimed again in
            // the next pass.
            RemoveBadMatches(word_map_copy, logger);

            // This is a deferred query that re-reads MatchColumn each time it is enumerated. It is
            // reassigned after each pass, so later code sees only the words still unmatched.
            var unmatched = expected_column_words.Where(w => w.MatchColumn == -1);

            if (unmatched.Any())
            {
                /*
                 * Pass 2 - Attempt matches ignoring case
                 */
                foreach (var column_word in unmatched)
                {
                    var word = word_map_copy.FirstOrDefault(w => w.MatchColumn == -1 && w.Word.Text.Equals(column_word.Text, StringComparison.OrdinalIgnoreCase));

                    if (word != null)
                    {
                        word.MatchColumn    = column_word.MatchColumn;
                        word.MatchWordIndex = column_word.MatchWordIndex;
                        // A case-only difference scores at least 99, or the threshold if that is
                        // higher, so it ranks just below an exact match.
                        word.Confidence     = Math.Max(99, confidence_threshold);
                        continue;
                    }

                    logger.LogDebug($"Unmatched (ignoring case) '{column_word.Text}'");
                }
                RemoveBadMatches(word_map_copy, logger);

                unmatched = expected_column_words.Where(w => w.MatchColumn == -1);

                if (unmatched.Any())
                {
                    /*
                     * Pass 3 - FuzzyLogicSearhc matches
                     *
                     * This algorithm was written because the Leven algorithm does not do a *good* enough job of trying
                     * to match a string that is mostly wrong.
                     *
                     * E.g. Input  = JMMDT
                     *      Column = MMDD/YY
                     *
                     *      Leven given character matches will rank this field: JMMDT -> MMDD/YY with a confidence of 25% (of 100% stringlength).
                     *      This algorithm given character matches will rank this field: JMMDT -> MMDD/YY with a confidence of 60.71428571428571% (of 100% stringlength).
                     *
                     * This algorithm removes the diff after determining the difference between an overall sequential matching.
                     */
                    foreach (var column_word in unmatched)
                    {
                        foreach (var w in word_map_copy.Where(w => w.MatchColumn == -1))
                        {
                            var match = GetHeaderWordConfidence(w.Word, column_word.Text, confidence_threshold, logger);
                            // The first unclaimed found word scoring above 70 is taken, not the
                            // best-scoring one, so the order of the words in word_map affects the
                            // result.
                            if (match.Confidence > 70)
                            {
                                w.MatchColumn    = column_word.MatchColumn;
                                w.MatchWordIndex = column_word.MatchWordIndex;
                                w.Confidence     = match.Confidence;
                                w.AlternateText  = match.Text;
                                break;
                            }
                        }
                    }
                    RemoveBadMatches(word_map_copy, logger);

                    unmatched = expected_column_words.Where(w => w.MatchColumn == -1);
                }
            }

            /*
             * Return the unmatched column header words.
             */
            var unmatched_words        = unmatched.Select(w => w.Text).ToList();
            var unmatched_header_words = word_map_copy.Where(w => w.MatchColumn == -1).Select(w => w.Word.Text).ToList();

            /*
             * Compute character count.
             */
            var found_chars_count = unmatched_words.Sum(w => w.Length);
            var used_chars_count  = unmatched_header_words.Sum(w => w.Length);
            // The denominator is every expected character plus the larger of the unmatched
            // expected and unmatched found character counts, so leftover words on either side
            // lower the score without being counted twice.
            var total_chars_count = expected_column_words.Where(w => !string.IsNullOrEmpty(w.Text)).Sum(w => w.Text.Length) + Math.Max(found_chars_count, used_chars_count);

            // The length-weighted word confidences are divided by total_chars_count, which is zero only
            // when there are no expected characters and no unmatched found words.
            var confidence = (decimal)word_map_copy.Sum(w => w.Confidence * w.Word.Text.Length) / total_chars_count;

            logger.LogInformation($"Final Confidence for '{input_document.Name}' is {confidence:0.0}%");

            logger.LogInformation($"Unmatched expected '{string.Join("','", unmatched_words)}'");
            logger.LogInformation($"Unmatched found '{string.Join("','", unmatched_header_words)}'");

            return confidence;
        }

        private static List<Gap> DetermineFuzzyHeaderZones(InputDocumentMatch match)
        {
            // The list is sized to the document's column count. Columns with no matched word keep
            // the default Gap value.
            var fuzzy_header_zones = new List<Gap>(new Gap[match.Document.Columns.Count]);

            foreach (var c in match.WordMap.Where(w => w.MatchColumn != -1).GroupBy(w => w.MatchColumn))
            {
                // Each zone spans the horizontal union of the column's matched word boxes. Only
                // Left and Right are kept.
                var column_area = c.Select(w => w.Word.Area).Aggregate(Rectangle.Union);
                fuzzy_header_zones[c.Key] = new Gap(column_area.Left, column_area.Right);
            }

            return fuzzy_header_zones;
        }
    }
}
