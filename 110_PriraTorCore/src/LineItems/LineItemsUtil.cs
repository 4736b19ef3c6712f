/*
 * Works out the layout and the data of a line-item grid. For OCR, GetGridDetailsUsingOcr enhances
 * the grid zone image, runs OCR on it, shifts the word positions onto the page and hands off to
 * LocateGrid. DetermineColumnGaps separately turns header and data words into column boundaries:
 * it marks text pixels in per-x arrays, finds the empty runs, intersects the header and data runs
 * and fits the count to any configured header zones. For SQL, XML and connector sources, each
 * loader builds a GridQueryResults table whose first row holds column names and whose later rows
 * hold values, and ValidateGridDataResults checks that header row against the configured columns.
 * The loaders report success through their bool result and pass the table out through an out
 * parameter.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Repositories;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Data;
using PriraTor.Core.Documents.Common;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Images;
using PriraTor.Core.Imaging;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Connectors.Commands;
using PriraTor.Core.Integrations.Connectors.Services;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Pdf;
using PriraTor.Core.Recognition;
using PriraTor.Core.Recognition.Text;
using PriraTor.Documents;
using PriraTor.Images;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using PriraTor.Kfis.DataAccess.Repositories;
using PriraTor.Kfis.Models;
using PriraTor.Placeholders;
using PriraTor.Primitives;
using PriraTor.Recognition.Text;
using PriraTor.Xml;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using AppContext = PriraTor.Core.Common.AppContext;
using PriraTor.Ocr;
using Size = System.Drawing.Size;

namespace PriraTor.Core.LineItems
{
    public static partial class LineItemsUtil
    {
        /// <summary>
        /// Returns the x positions of column boundaries in left-to-right order, where column k runs
        /// from entry k to entry k+1, so n boundaries describe n-1 columns. Header and data words
        /// are projected onto separate per-pixel arrays, empty runs wider than a letter become
        /// gaps, and the two gap sets are intersected. The result may then be split or merged to
        /// match FuzzyHeaderZones. When it cannot be matched, MatchedInputDocument is reset to an
        /// empty result as a side effect.
        /// </summary>
        internal static List<int> DetermineColumnGaps(GridRecognitionResults grid_recognition_results, ILogger logger)
        {
            int index_3 = 0;
            // Both arrays are indexed by absolute x pixel from 0 to GridDimensions.Right
            // inclusive, so nothing right of the grid can be marked; pixels left of
            // GridDimensions.Left exist, but the gap scan starts after Left.
            bool[] header_text_locations = new bool[grid_recognition_results.GridDimensions.Right + 1];
            bool[] data_text_locations = new bool[grid_recognition_results.GridDimensions.Right + 1];
            Gap gap;
            // Running maximum of header character width (word width divided by its character
            // count). It only grows as header words are visited, so later words are padded with
            // the widest letter seen so far, and the header gap threshold uses the final value.
            int maxLetterWidth = 0;


            // Loop through the header words - using the Length of the words as an aproximation of their size
            // Process the small headers as the numbers are guaranteed to make it through to the final list
            for (index_3 = 0; index_3 < grid_recognition_results.HeaderWords.Length; index_3++)
            {
                if (!grid_recognition_results.CanDiscardWord(grid_recognition_results.HeaderWords[index_3]))
                {
                    maxLetterWidth = Math.Max(grid_recognition_results.HeaderWords[index_3].Width / grid_recognition_results.HeaderWords[index_3].Text.Length, maxLetterWidth);
                    // GetWordGap gives the span to mark for the word, sized with the current
                    // letter width; SetWordPixels clamps its ends to the array.
                    gap = grid_recognition_results.GetWordGap(grid_recognition_results.HeaderWords[index_3], maxLetterWidth);
                    SetWordPixels(header_text_locations, gap.Start, gap.End);
                    // When this word is on a different text line from the previous array entry,
                    // whether or not that entry was discarded (tops differ by more than 30% of
                    // this word's height), and starts to its right, a strip one letter plus two
                    // pixels wide before the word is cleared. This keeps a separation at its left
                    // edge in a two-line header. Example: Left 400 and maxLetterWidth 12 clear
                    // pixels 386 to 400.
                    if (index_3 > 0 && Math.Abs(grid_recognition_results.HeaderWords[index_3].Top - grid_recognition_results.HeaderWords[index_3 - 1].Top) > grid_recognition_results.HeaderWords[index_3].Height * 0.3 && grid_recognition_results.HeaderWords[index_3].Left > grid_recognition_results.HeaderWords[index_3 - 1].Left)
                    {
                        ClearWordPixels(header_text_locations, grid_recognition_results.HeaderWords[index_3].Left - (maxLetterWidth + 2), grid_recognition_results.HeaderWords[index_3].Left);
                    }
                }
            }

            // Need to identify the edges between the tabled columns
            var header_line_items_columns = WordPixelsToGaps(header_text_locations, grid_recognition_results.GridDimensions.Left, maxLetterWidth);

            // Loop through the data words
            // Hope this will process the data blocks in the right order so the columns appear correctly formatted 
            for (index_3 = 0; index_3 < grid_recognition_results.DataWords.Length; index_3++)
            {
                if (!grid_recognition_results.CanDiscardWord(grid_recognition_results.DataWords[index_3]))
                {
                    // Data words are padded with the average data character width instead of the
                    // header letter width.
                    gap = grid_recognition_results.GetWordGap(grid_recognition_results.DataWords[index_3], grid_recognition_results.AverageDataCharWidth);
                    SetWordPixels(data_text_locations, gap.Start, gap.End);
                }
            }

            // Need to identify the edges between the tabled columns
            var data_line_items_columns = WordPixelsToGaps(data_text_locations, grid_recognition_results.GridDimensions.Left, grid_recognition_results.AverageDataCharWidth * 11 / 10);

            // Combine the processed remaining headers with the revised common gaps found in the data
            var columns = FilterAndCombineGaps(header_line_items_columns, data_line_items_columns);

            // Remove the extra gaps at the edges if they have split the header
            if (columns.Count > 0)
            {
                // A gap that straddles the grid's right edge, or one that straddles its left edge,
                // would add a boundary outside the table, so it is dropped. The right-edge test
                // runs only when at least two gaps exist.
                if (columns.Count > 1)
                {
                    var end = columns.Count - 1;
                    if (columns[end].Start < grid_recognition_results.GridDimensions.Right &&
                        columns[end].End >= grid_recognition_results.GridDimensions.Right)
                    {
                        columns.RemoveAt(end);
                    }
                }
                if (columns[0].Start < grid_recognition_results.GridDimensions.Left && columns[0].End > grid_recognition_results.GridDimensions.Left)
                {
                    columns.RemoveAt(0);
                }
            }

            // Each kept gap's End, less a 4 pixel margin, becomes a boundary, bracketed by Left-4
            // and Right.
            var column_locations = GapsToColumns(columns, grid_recognition_results.GridDimensions, 4);

            //Match columns to user settings
            if (grid_recognition_results.FuzzyHeaderZones.Count > 0)
            {
                //Check columns
                for (int i = 0; i < grid_recognition_results.FuzzyHeaderZones.Count; i++)
                {
                    // Zone i is expected to begin inside column i, that is after boundary i, so
                    // the index of the last boundary left of the zone's Start is compared with i.
                    // Zones of zero or negative width are skipped, and later zones see the list as
                    // changed by earlier ones.
                    var zone = grid_recognition_results.FuzzyHeaderZones[i];
                    if (zone.Width > 0)
                    {
                        var location_index = column_locations.FindLastIndex(l => l < zone.Start);
                        if (location_index >= 0 && location_index < i)
                        {
                            //Too few columns -> split (if spare space)
                            var required_columns = i - location_index;
                            // A location_index of -1, meaning no boundary lies left of the zone,
                            // is excluded above, as there is no boundary to split from.
                            var space_available = zone.Start - column_locations[location_index];
                            // Splits only when each new column gets at least 5 pixels; the new
                            // boundaries are spaced evenly from boundary location_index up to the
                            // zone's Start.
                            if (space_available >= (required_columns * 5))
                            {
                                logger.LogWarning($"Splitting column {location_index + 1} to create {required_columns} extra columns to fit the selected input document");
                                // Example: boundaries 96, 296, 900 with zone 2 starting at 500
                                // give location_index 1, one required column and 204 pixels, so
                                // 296 + 1*(204/1) = 500 is inserted, giving 96, 296, 500, 900.
                                column_locations.InsertRange(location_index + 1, Enumerable.Range(1, required_columns).Select(i => column_locations[location_index] + (i * (space_available / required_columns))));
                            }
                        }
                        else if (location_index > i)
                        {
                            //Too many columns -> merge two or more
                            var required_columns_removal = location_index - i;
                            logger.LogWarning($"Merging {required_columns_removal} columns in to column {i + 1} to fit the selected input document");
                            // Removes the boundaries at indices i+1 to location_index, merging
                            // those columns into column i. Example: boundaries 96, 200, 296, 500,
                            // 900 with zone 1 starting at 400 give location_index 2, so index 2
                            // (296) is removed, leaving 96, 200, 500, 900.
                            column_locations.RemoveRange(location_index - (required_columns_removal - 1), required_columns_removal);
                        }
                    }
                }
                // After the per-zone fitting, the column count (boundaries minus one) is compared
                // with the zone count. When there are fewer columns than zones, the missing ones
                // are carved from the last column in steps of space_available_end /
                // required_columns_addition from the second-last boundary, again only if 5 pixels
                // per new column are available.
                if (grid_recognition_results.FuzzyHeaderZones.Count >= column_locations.Count)
                {
                    //Always a client column at the end and another before it...
                    //Too few columns -> split (if spare space)
                    var required_columns_addition = (grid_recognition_results.FuzzyHeaderZones.Count - column_locations.Count) + 1;
                    var space_available_end = column_locations.Last() - column_locations[column_locations.Count - 2];
                    //Require 5px per extra column - open for ajustment
                    if (space_available_end >= (required_columns_addition * 5))
                    {
                        logger.LogWarning($"Splitting the last column to create {required_columns_addition} extra columns to fit the selected input document");
                        // ToList evaluates the new values before InsertRange runs, so Count - 2
                        // inside the lambda still refers to the second-last boundary before
                        // insertion.
                        column_locations.InsertRange(column_locations.Count - 1, Enumerable.Range(1, required_columns_addition).Select(i => column_locations[column_locations.Count - 2] + (i * (space_available_end / required_columns_addition))).ToList());
                    }
                }
                else if (grid_recognition_results.FuzzyHeaderZones.Count < (column_locations.Count - 1))
                {
                    //Too many columns -> merge two or more
                    var required_columns_removal = (column_locations.Count - 1) - grid_recognition_results.FuzzyHeaderZones.Count;
                    logger.LogWarning($"Merging {required_columns_removal} extra columns in to the last column to fit the selected input document");
                    // Removes the boundaries just before the final one, so the surplus columns
                    // merge into the last column. Example: boundaries 96, 296, 500, 700, 900 (four
                    // columns) with two zones give two removals at indices 2 and 3, leaving 96,
                    // 296, 900.
                    column_locations.RemoveRange(column_locations.Count - 2 - (required_columns_removal - 1), required_columns_removal);
                }
                // Any remaining mismatch clears the matched input document instead of keeping a
                // match that disagrees with the columns; the computed boundaries are still
                // returned.
                if (grid_recognition_results.FuzzyHeaderZones.Count != column_locations.Count - 1)
                {
                    logger.LogWarning($"Unable to modify the columns to fit the selected input document (Columns found {column_locations.Count - 1}, Columns required {grid_recognition_results.FuzzyHeaderZones.Count}) - clearing the match");
                    grid_recognition_results.MatchedInputDocument = GridInputDocumentResult.EmptyResult();
                }
            }

            return column_locations;
        }

        /// <summary>
        /// Runs the configured SQL against the configured data source after replacing placeholders,
        /// with substituted values escaped for single quotes; a null query is treated as empty.
        /// QueryOdbcGrid supplies the table through its out parameter, and ValidateGridDataResults
        /// checks it when it is present.
        /// </summary>
        internal static bool GetGridDetailsUsingSql(GridInputDocumentConfiguration input_document, IDataSourceLookupHandlerFactory data_source_lookup_handler_factory, PlaceholderReplacer placeholder_replacer, ILogger logger, out GridDocument.GridQueryResults grid_query_results)
        {
            QueryOdbcGrid(new DataSourceLookupParameters { DataSource = input_document.DataSource, SqlQuery = placeholder_replacer.Replace(input_document.SqlQuery ?? string.Empty, PlaceholderEscapes.SingleQuotes) }, data_source_lookup_handler_factory, logger, out grid_query_results);

            return grid_query_results == null || ValidateGridDataResults(input_document, grid_query_results, logger);
        }

        /// <summary>
        /// Builds the grid table from an XML file. The configured XmlFilePath takes precedence over
        /// the imported index file, each node matched by XmlXPath becomes one row, and each
        /// configured column name is evaluated against that node to give the cell. A missing path,
        /// a missing file or an empty XPath returns false with a warning and a null table; any
        /// exception is logged and also gives false and null.
        /// </summary>
        internal static bool GetGridDetailsUsingXml(GridInputDocumentConfiguration input_document, string imported_document_index_file, PlaceholderReplacer placeholder_replacer, out GridDocument.GridQueryResults grid_query_results, ILogger logger)
        {
            bool isValid;
            try
            {
                grid_query_results = null;
                var xml_path = string.IsNullOrWhiteSpace(input_document.XmlFilePath) ? imported_document_index_file : input_document.XmlFilePath;
                if (string.IsNullOrWhiteSpace(xml_path))
                {
                    logger.LogWarning($"Failed to load line items data as no XML document has been imported or configured for input document '{input_document.Name}'");
                    return false;
                }
                // Only the override path is placeholder-expanded, and only when it contains the
                // '<<' marker; the imported index path is used as given.
                if (xml_path != imported_document_index_file && xml_path.Contains("<<"))
                {
                    logger.LogDebug($"Replacing placeholder in override document path of '{xml_path}'");
                    xml_path = placeholder_replacer.Replace(xml_path, null);
                }
                if (!File.Exists(xml_path))
                {
                    logger.LogWarning($"Failed to load line items data as XML document '{xml_path}' is missing for input document '{input_document.Name}'");
                    return false;
                }
                if (string.IsNullOrWhiteSpace(input_document.XmlXPath))
                {
                    logger.LogWarning($"Failed to load line items data from '{xml_path}' no XML XPath has been configured for input document '{input_document.Name}'");
                    return false;
                }

                logger.LogInformation($"Loading line items data from '{xml_path}' using XPath of '{input_document.XmlXPath}' for input document '{input_document.Name}'");

                var results_table = new GridDocument.GridQueryResults();

                var xml_document = new SimpleXmlDocument(logger);
                xml_document.LoadDocumentNode(xml_path, false, out var error);

                var grid_nodes = xml_document.SelectNodes(input_document.XmlXPath);
                var columns = input_document.Columns.Select(c => c.Name ?? string.Empty).ToArray();
                // Row 0 holds the configured column names, giving the header-first layout that
                // ValidateGridDataResults compares against the configuration.
                results_table.Cells.AddRow(columns);
                foreach (var node in grid_nodes)
                {
                    // A column name that selects no node under this row gives an empty string, so
                    // every row has one cell per configured column.
                    var cells = columns.Select(cn => node.SelectSingleNode(cn)?.Value ?? string.Empty).ToArray();
                    results_table.Cells.AddRow(cells);
                }

                grid_query_results = results_table;

                isValid = ValidateGridDataResults(input_document, grid_query_results, logger);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "{ex}", ex);
                isValid = false;
                grid_query_results = null;
            }

            return isValid;
        }

        /// <summary>
        /// Runs a connector table query and converts the returned DataTable to the header-first
        /// grid table. EDRMS grids take the connector type, connection settings and connection
        /// profile from the KFI configuration; other grid types take them from the input document.
        /// The table query settings come from the input document in both cases, filtered to the
        /// chosen connector type.
        /// </summary>
        internal static bool GetGridDetailsUsingConnector(AppContext app_context, KfiConfiguration kfi, GridInputDocumentConfiguration input_document, ConnectorActionExecutorFactory connector_action_executor_factory, PlaceholderReplacer placeholder_replacer, ConnectorUIContext ui_context, out GridDocument.GridQueryResults grid_query_results, ILogger logger)
        {
            bool isValid;
            try
            {
                grid_query_results = null;

                //EDRMS Integration
                IConnectorSettingsStore connector_connection_settings;
                string connector_type_id;
                ConnectionProfileReference connector_connection_profile_reference;
                if (input_document.GridType == GridTypes.Edrms)
                {
                    connector_type_id = (kfi.EdrmsIntegrationType ?? string.Empty);
                    connector_connection_settings = new ConnectorIdAndCategoryAwareSettingsStore(connector_type_id, ConnectorSettingCategories.Connection, kfi.ConnectorSettings, logger);
                    connector_connection_profile_reference = kfi.ConnectionProfileReference;
                }
                else //Fallback: GridTypes.Connector
                {
                    connector_type_id = (input_document.AlternativeConnectorId ?? string.Empty);
                    connector_connection_settings = new ConnectorIdAndCategoryAwareSettingsStore(connector_type_id, ConnectorSettingCategories.Connection, input_document.ConnectorSettings, logger);
                    connector_connection_profile_reference = input_document.ConnectionProfileReference;
                }

                var connector_query_settings = new ConnectorIdAndCategoryAwareSettingsStore(connector_type_id, ConnectorSettingCategories.TableQuery, input_document.ConnectorSettings, logger);
                // The asynchronous query is waited on synchronously with no cancellation token, so
                // this call blocks the calling thread until the connector finishes.
                var connector_results = ConnectorsUtil.ExecuteTableQueryAsync(connector_action_executor_factory, connector_type_id, input_document.ConnectorActionId, connector_connection_profile_reference, connector_connection_settings, connector_query_settings, placeholder_replacer, ui_context, CancellationToken.None, logger).GetAwaiter().GetResult();

                // A non-success result or a null DataTable returns false and leaves
                // grid_query_results null.
                if (connector_results.Result == ActionProviderResult.Success)
                {
                    if (connector_results.Value != null)
                    {
                        grid_query_results = new GridDocument.GridQueryResults();
                        // Column names form row 0 and each DataRow's ItemArray becomes a later row
                        // as strings, matching the layout the XML loader builds.
                        grid_query_results.Cells.AddRow(connector_results.Value.Columns.Cast<DataColumn>().Select(c => c.ColumnName ?? string.Empty));
                        grid_query_results.Cells.AddRows(connector_results.Value.Rows.Cast<DataRow>().Select(r => r.ItemArray.Select(i => i.ToNonNullString())));

                        isValid = ValidateGridDataResults(input_document, grid_query_results, logger);
                    }
                    else
                    {
                        isValid = false;
                    }
                }
                else
                {
                    isValid = false;
                }
            }
            catch (OperationCanceledException)
            {
                logger.LogWarning("GetGridDetailsUsingConnector() - operation was cancelled");
                isValid = false;
                grid_query_results = null;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "{ex}", ex);
                isValid = false;
                grid_query_results = null;
            }

            return isValid;
        }

        /// <summary>
        /// Checks the header row (row 0) against the configured columns. It records a message for
        /// an empty table, for each name that differs (compared case-insensitively in the current
        /// culture), for configured columns that are absent and for returned columns that were not
        /// configured. Example: configured Code, Qty, Price against headers code, Qty give no name
        /// error and one missing-column message naming Price. Every message in ValidationErrors is
        /// logged as a warning, and the table's IsValid is returned.
        /// </summary>
        private static bool ValidateGridDataResults(GridInputDocumentConfiguration input_document, GridDocument.GridQueryResults grid_query_results, ILogger logger)
        {
            if (grid_query_results.Cells.RowCount == 0)
            {
                //ERROR - No Column Headers...
                grid_query_results.ValidationErrors.Add($"The data query results have no headers and are thus invalid");
            }
            else
            {
                //ERROR - Unexpected Column Headers
                foreach (var column_index in Enumerable.Range(0, Math.Min(input_document.Columns.Count, grid_query_results.Cells.ColumnCount)))
                {
                    // Cells is indexed column first, then row, so [column_index, 0] is that
                    // column's header text.
                    if (!string.Equals(input_document.Columns[column_index].Name, grid_query_results.Cells[column_index, 0], StringComparison.CurrentCultureIgnoreCase))
                    {
                        grid_query_results.ValidationErrors.Add($"The data query results are not valid as the column {column_index + 1} name '{grid_query_results.Cells[column_index, 0]}' does not match the expected name of '{input_document.Columns[column_index].Name}'");
                    }
                }

                //ERROR - Missing Column Headers
                if (input_document.Columns.Count > grid_query_results.Cells.ColumnCount)
                {
                    // Missing columns are named with the configuration's ColumnDisplayName because
                    // no header text exists for them; extra columns are named by their returned
                    // header text.
                    var missing_columns = Enumerable.Range(0, input_document.Columns.Count).Skip(grid_query_results.Cells.ColumnCount).Select(i => $"'{input_document.ColumnDisplayName(i)}'");
                    grid_query_results.ValidationErrors.Add($"The data query results are not valid as the expected columns {string.Join(", ", missing_columns)} have not been provided");
                }
                //ERROR - Unexpected Column Headers
                if (grid_query_results.Cells.ColumnCount > input_document.Columns.Count)
                {
                    var extra_columns = Enumerable.Range(0, grid_query_results.Cells.ColumnCount).Skip(input_document.Columns.Count).Select(i => $"'{grid_query_results.Cells[i, 0]}'");
                    grid_query_results.ValidationErrors.Add($"The data query results are not valid as the extra columns {string.Join(", ", extra_columns)} were not expected");
                }
            }

            //Log the grid-level errors only - these stop all the results being output...
            grid_query_results.ValidationErrors.ForEach(m => logger.LogWarning(m));
            return grid_query_results.IsValid;
        }

        /// <summary>
        /// Merges header and data gaps into the parts they share. Data gaps are walked left to
        /// right with a header cursor that only moves forward, and a data gap that overlaps no
        /// header gap is dropped.
        /// </summary>
        private static List<Gap> FilterAndCombineGaps(List<Gap> header_gaps, List<Gap> data_gaps)
        {
            //Test if there are any headers (or data)
            if (header_gaps.Count == 0)
            {
                return data_gaps;
            }
            //Test if there are any data
            if (data_gaps.Count == 0)
            {
                return header_gaps;
            }

            var combined = new List<Gap>();

            int header_index = 0;
            // ignore_x is true at the start and after each added gap, and becomes false once the
            // header cursor moves on. While it is true, a data gap that also overlaps the next
            // header gap is paired with that next header gap instead of the current one.
            bool ignore_x = true;
            var last_header_index = header_gaps.Count - 1;
            var last_data_index = data_gaps.Count - 1;

            for (var data_index = 0; data_index < data_gaps.Count; data_index++)
            {
                var data_gap = data_gaps[data_index];

                // Skips header gaps that end before this data gap starts, stopping at the last
                // header gap so the index stays in range.
                while (header_gaps[header_index].End < data_gap.Start && header_index < last_header_index)
                {
                    header_index++;
                    //only ignore the first in data
                    ignore_x = false;
                }

                var header_gap = header_gaps[header_index];
                var intersect = data_gap.Intersect(header_gap);

                // A Start of 0 comes from WordPixelsToGaps when pixel 0 holds no text.
                if (data_gap.Start == 0 && data_index < last_data_index && header_gap.IntersectsWith(data_gaps[data_index + 1]))
                {
                    //discard left column outside (i.e. completely within the gutter area - the next column will match)
                }
                else if (intersect.Width > 0)
                {
                    if (ignore_x == true && header_index < last_header_index && data_gap.IntersectsWith(header_gaps[header_index + 1]))
                    {
                        header_index++;
                        header_gap = header_gaps[header_index];
                        intersect = data_gap.Intersect(header_gap);
                        combined.Add(intersect);
                        ignore_x = true;
                    }
                    else
                    {
                        combined.Add(intersect);
                        ignore_x = true;

                        // A data gap that covers further header gaps and extends past their right
                        // end adds one intersection per covered header gap, so one wide empty band
                        // in the data can keep several header separations.
                        while (header_index < last_header_index && data_gap.IntersectsWith(header_gaps[header_index + 1]) && data_gap.End > header_gaps[header_index + 1].End)
                        {
                            header_index++;
                            header_gap = header_gaps[header_index];
                            intersect = data_gap.Intersect(header_gap);
                            combined.Add(intersect);
                            ignore_x = true;
                        }
                    }
                }
            }

            return combined;
        }

        /// <summary>
        /// Marks the inclusive range first_pixel..last_pixel as text, clamping both ends to the
        /// array; a range wholly outside the array, or with first greater than last, changes
        /// nothing.
        /// </summary>
        private static void SetWordPixels(bool[] grid_pixels, int first_pixel, int last_pixel)
        {
            for (int pixel_index = System.Math.Max(first_pixel, 0), end = System.Math.Min(grid_pixels.Length - 1, last_pixel); pixel_index <= end; ++pixel_index)
                grid_pixels[pixel_index] = true;
        }

        /// <summary>
        /// Uses the same clamping as SetWordPixels, but unmarks the range.
        /// </summary>
        private static void ClearWordPixels(bool[] grid_pixels, int first_pixel, int last_pixel)
        {
            for (int index = System.Math.Max(first_pixel, 0), end = System.Math.Min(grid_pixels.Length - 1, last_pixel); index <= end; ++index)
                grid_pixels[index] = false;
        }

        /// <summary>
        /// Returns runs of unmarked pixels as inclusive Start..End gaps wider than minimum_gap. The
        /// scan begins just after grid_left, so changes at or left of it are not seen, though an
        /// empty run beginning at pixel 0 keeps start 0.
        /// </summary>
        private static List<Gap> WordPixelsToGaps(bool[] grid_pixels, int grid_left, int minimum_gap)
        {
            var gaps = new List<Gap>();

            if (grid_pixels != null && grid_pixels.Any())
            {
                int gap_start;

                // gap_start is -1 while no start of an empty run has been recorded, and any gap
                // built from -1 is discarded. Example: pixels T,T,F,F,F,F,T with grid_left 0 and
                // minimum_gap 2 set gap_start to 2 at the first F and give one gap 2..5 at the
                // final T.
                if (grid_pixels[0])
                    gap_start = -1;
                else
                    gap_start = 0;

                Gap g;
                for (var index = System.Math.Max(1, grid_left + 1); index < grid_pixels.Length; ++index)
                {
                    if (grid_pixels[index - 1] != grid_pixels[index])
                    {
                        if (grid_pixels[index])
                        {
                            g = new Gap(gap_start, index - 1);
                            if (gap_start > -1 && g.Width > minimum_gap)
                            {
                                gaps.Add(g);
                            }
                        }
                        else
                        {
                            gap_start = index;
                        }
                    }
                }

                // Add the final gap to the Gap list
                if (!grid_pixels[grid_pixels.GetUpperBound(0)])
                {
                    g = new Gap(gap_start, grid_pixels.GetUpperBound(0));
                    if (gap_start > -1 && g.Width > minimum_gap)
                    {
                        gaps.Add(g);
                    }
                }
            }

            return gaps;
        }

        /// <summary>
        /// Turns gaps into column boundaries: Left minus the margin, each gap's End minus the
        /// margin, and Right unchanged, so n gaps yield n+2 boundaries and n+1 columns. Example:
        /// Left 100, Right 900, margin 4 and gaps ending at 300 and 600 give 96, 296, 596, 900.
        /// </summary>
        private static List<int> GapsToColumns(List<Gap> grid_gaps, Rectangle grid_size, int column_margin)
        {
            var columns = new List<int>() { grid_size.Left - column_margin };
            columns.AddRange(grid_gaps.Select(g => g.End - column_margin));
            columns.Add(grid_size.Right);

            return columns;
        }

        /// <summary>
        /// Drops words whose Text is null or empty and logs how many were dropped. If anything
        /// throws, such as a null array, on which Where throws ArgumentNullException, the error is
        /// logged and an empty array is returned.
        /// </summary>
        internal static RecognitionWord[] RemoveBlankOcrWords(RecognitionWord[] ocr_words, ILogger logger)
        {
            try
            {
                var cleaned_words = ocr_words.Where(o => !string.IsNullOrEmpty(o.Text)).ToArray();

                // Remove any Blank words from the output as it causes later tests to fail (and they will have not zone)
                var removedCount = ocr_words.Length - cleaned_words.Length;

                if (removedCount != 0)
                {
                    logger.LogInformation($"Removed {removedCount} empty words");
                }

                return cleaned_words;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "{ex}", ex);
            }

            return Array.Empty<RecognitionWord>(); // Return no words if anything goes wrong
        }

        /// <summary>
        /// Finds the grid zone from the field configuration with CalculateFieldZonePosition, then
        /// loads and enhances that region; the caller owns zone_image and must dispose it.
        /// </summary>
        private static void ApplyFieldImageEnhancements(KfiContext kfi_context, KfiFieldContext field_context, ZonalPageSummary page_summary, ImagXpress imagxpress, out ImageX zone_image, out Rectangle zone_rect, AppContext app_context, Func<PointRecognition> point_recognition_factory, IMemoryServices memory_services, ILogger logger)
        {
            zone_rect = FieldRecognition.CalculateFieldZonePosition(kfi_context, field_context, null, page_summary, false, false, false, true, app_context, point_recognition_factory, kfi_context.EventNotifier, memory_services, logger);

            ApplyZoneImageEnhancements(kfi_context, field_context, page_summary, zone_rect, imagxpress, logger, out zone_image);
        }

        /// <summary>
        /// Loads the part of the page image given by zone_rect into zone_image, then applies the
        /// field's enhancements, which may replace zone_image through ref. The ImageProcessor_Class
        /// is disposed on exit, while zone_image passes to the caller.
        /// </summary>
        private static void ApplyZoneImageEnhancements(KfiContext kfi_context, KfiFieldContext field_context, ZonalPageSummary page_summary, Rectangle zone_rect, ImagXpress imagxpress, ILogger logger, out ImageX zone_image)
        {
            using (var ip = new ImageProcessor_Class(imagxpress, logger))
            {
                logger.LogTrace("Loading grid zone image");
                FieldRecognition.LoadZoneImageFromFile(ip, field_context.FieldConfiguration, page_summary.PageReference, zone_rect, logger, out zone_image);

                logger.LogTrace("Applying grid enhancements");
                FieldImageUtil.ApplyEnhancements(ip, kfi_context, field_context.FieldConfiguration, zone_rect, page_summary.PageInfo, logger, ref zone_image, out var adjusted_resolution, DynamicEnhancements.None);
            }
        }

        /// <summary>
        /// Recognises a grid on one page by OCR: it builds the zone image, runs OCR on it,
        /// optionally gathers PDF text words and passes both to LocateGrid, whose result is
        /// returned. grid_recognition_results is created here and may be replaced by LocateGrid
        /// through ref. The ImagXpress instance and OCR engine live only for this call, and the
        /// finally block disposes the zone image even when an exception escapes.
        /// </summary>
        internal static bool GetGridDetailsUsingOcr(int page_number, out GridRecognitionResults grid_recognition_results, string[] header_key_words, int ocr_confidence_threshold, KfiContext kfi_context, KfiFieldContext field_context, IGridProfileManager profile_manager, Rectangle user_defined_zone, List<GridInputDocumentConfiguration> input_documents, bool specific_match, AppContext app_context, GridPagePositions page_position, GridProcessingTable previous_grid_page, Func<PointRecognition> point_recognition_factory, IMemoryServices memory_services, ILogger logger)
        {
            grid_recognition_results = new GridRecognitionResults(logger);
            // An empty user_defined_zone means the zone is taken from the field configuration.
            grid_recognition_results.UserSpecifiedZone = !user_defined_zone.IsEmpty;

            using (var imagxpress = new ImagXpressFactory(ExternalLicensingProxy.Instance).Create())
            using (var imageOcr = ImageOcrRecognitionFactory.Instance.Create(true, NullOcrImageOptimiser.Instance))
            {
                logger.LogDebug("Getting Grid Details using OCR");

                var options = new OcrRecognitionOptions()
                {
                    CharacterSetLanguage = "English",
                    CharacterSets = OcrCharacterSets.All,
                    FillingMethod = OcrFillingMethods.IsolatedCharacterDetection,
                    PerformanceTradeoff = OcrPerformanceTradeoffs.Slow,
                    RejectionCharacter = "~"
                };

                ImageX zone_image = null;
                try
                {
                    var page_summary = FieldRecognition.CreateZonalPageSummary(kfi_context.State, kfi_context.DocumentSummary, page_number, logger);
                    var image_info = ImageInfoQuery.GetImageInfo(page_summary.PageReference, logger);

                    // ImageDimensions covers the whole page, not just the zone.
                    grid_recognition_results.ImageDimensions = new Rectangle(0, 0, image_info.ImageWidth, image_info.ImageHeight);

                    //Extract text (if available)
                    List<RecognitionWord> pdf_text_words = null;
                    // PDF text is read only in OriginalOnly mode; otherwise pdf_text_words stays
                    // null. The resolution is passed as whole numbers rounded half to even, so
                    // 299.5 becomes 300 and 300.5 also becomes 300.
                    if (field_context.FieldConfiguration.ExtractPdfText == ExtractPdfTextModes.OriginalOnly)
                    {
                        pdf_text_words = PdfText.ExtractRecognitionWordsFromPdf(DocumentOutputManager.OriginalPdfPageOrCurrent(page_summary.DocumentPage), new Size(Convert.ToInt32(Math.Round(image_info.ResolutionX, MidpointRounding.ToEven)), Convert.ToInt32(Math.Round(image_info.ResolutionY, MidpointRounding.ToEven))), RecognitionWordSortMode.ZonesReadingDirection, true, memory_services, logger);
                    }
                    Rectangle zone_rect;
                    // A user-selected zone is used as given, and the PDF words are cut down to
                    // those wholly inside it.
                    if (grid_recognition_results.UserSpecifiedZone)
                    {
                        zone_rect = user_defined_zone;

                        //Apply the enhancements to user selectd zones
                        ApplyZoneImageEnhancements(kfi_context, field_context, page_summary, zone_rect, imagxpress, logger, out zone_image);

                        //Only keep text inside the selected area
                        pdf_text_words = pdf_text_words?.Where(word => zone_rect.Contains(word.Area)).ToList();
                    }
                    else
                    {
                        ApplyFieldImageEnhancements(kfi_context, field_context, page_summary, imagxpress, out zone_image, out zone_rect, app_context, point_recognition_factory, memory_services, logger);
                    }
                    //Attempt to extract the text
                    var ocr_results = imageOcr.PerformOcrRecognitionOnImageXDestructive(imagxpress, zone_image, options);

                    // A null OCR result becomes an empty array, so the later loops and LocateGrid
                    // can enumerate it.
                    ocr_results ??= Array.Empty<RecognitionWord>();

                    // OCR letter positions are shifted in place by the zone's top-left, so they
                    // are measured from the page origin like zone_rect itself, and each word's
                    // ClearCache is called once its letters have moved. The shift is skipped when
                    // neither coordinate is positive.
                    if (zone_rect.X > 0 || zone_rect.Y > 0)
                    {
                        //Apply offset (for starts). NOTE: OCR words are an object and are changed in place
                        foreach (var ocr_word in ocr_results)
                        {
                            foreach (var letter in ocr_word.Letters)
                            {
                                // Area is copied, offset and assigned back, because Offset changes
                                // only the copied value.
                                var letter_zone = letter.Area;
                                letter_zone.Offset(zone_rect.Location);
                                letter.Area = letter_zone;
                            }
                            ocr_word.ClearCache();
                        }
                    }

                    var use_legacy_ocr = app_context.Startup.UseLegacyOcrEngine;
                    // LocateGrid receives the same ImagXpress instance, OCR engine and options,
                    // which are disposed when this method returns.
                    var results_found = LocateGrid(kfi_context, field_context, profile_manager, page_summary, ref grid_recognition_results, ocr_results, pdf_text_words, ocr_confidence_threshold, header_key_words, zone_rect, input_documents, specific_match, imagxpress, imageOcr, options, page_position, previous_grid_page, use_legacy_ocr, logger);
                    return results_found;
                }
                finally
                {
                    zone_image?.Dispose();
                }

            }
        }
    }
}
