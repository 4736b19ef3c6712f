/*
 * Finds the table structure on an OCR-recognised page and runs ODBC lookups for grid cells.
 * LocateHeadlessGridArea scales bounds from page statistics or a previous grid page into
 * HeaderlessGridCalculatedBounds, which LocateColumns and LocateGridsUsingHeaderRow both read.
 * LocateGridsUsingHeaderRow matches header keywords and groups the matches into candidate headers
 * through DiscoverHeaders, cloning the results once per header. LocateColumns fixes the column
 * boundaries, rebuilds the cells, then trims rows at a bottom pattern or bottom limit. The ODBC
 * helpers block on KfiOdbc.ExecuteLookupAsync and turn the returned DataTable into cell list items
 * or grid query results, reporting failure as false, empty or null.
 */
using System.Data;
using System.Drawing;
using PriraTor.Core.Data;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Kfis.Odbc;
using PriraTor.Configuration.Models;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Data;
using PriraTor.Primitives;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;
using PriraTor.Core.Flow;

namespace PriraTor.Core.LineItems
{
	public static partial class LineItemsUtil
	{
		/// <summary>
		/// Returns false only when an exception is thrown, which is logged. Column locations are
		/// boundaries, so n columns need n + 1 entries. With force_match, a document with 3 columns
		/// needs 4 locations, and any other count found is replaced by the document's configured
		/// locations.
		/// </summary>
		private static bool LocateColumns(IGridProfileManager profile_manager, GridRecognitionResults grid_recognition_results, bool force_match, GridInputDocumentConfiguration specific_input_document, ILogger logger)
		{
			try
			{
				logger.LogInformation("Locating Columns");

				grid_recognition_results.RebuildDataWords();
				grid_recognition_results.DetermineWordStats();
				// Existing column locations are kept. Gaps are only detected when no locations are
				// set yet.
				if (!grid_recognition_results.ColumnLocations.Any())
				{
					grid_recognition_results.ColumnLocations = DetermineColumnGaps(grid_recognition_results, logger);
				}
				if (force_match && specific_input_document.Columns.Count > 0)
				{
					if (grid_recognition_results.ColumnLocations.Count != specific_input_document.Columns.Count + 1)
					{
						// Math.Max keeps the logged column count at zero instead of -1 when no
						// locations exist.
						logger.LogWarning($"Forcing column locations due to {Math.Max(0, grid_recognition_results.ColumnLocations.Count - 1)} being found when {specific_input_document.Columns.Count} are required for input document '{specific_input_document.Name}'");

						grid_recognition_results.ColumnLocations = GetDocumentColumnLocationsOrDefault(grid_recognition_results.ZoneRect, specific_input_document, logger);
					}
				}
				// Cells are rebuilt only after the column locations are final, and their contents
				// must be calculated before the bottom-pattern scan reads cell text.
				grid_recognition_results.ResetCells();
				grid_recognition_results.CalculateCellDimensions();
				grid_recognition_results.CalculateCellContents();

				// After Column locations and cells have been established we can apply these changes based of the input document
				//  settings, we need to ensure we calculated the cell contents so we can apply a match to the current row.
				if (!grid_recognition_results.MatchedInputDocument.isEmpty)
				{
					var input_document = profile_manager.InputDocuments.FindItem(grid_recognition_results.MatchedInputDocument.DocumentLink, logger);

					// Calculate if there are any columns with Bottom Patterns
					var columns_with_bottom_patterns = Enumerable.Range(0, input_document.Columns?.Count ?? 0).Where(i => !String.IsNullOrEmpty(input_document.Columns[i].GridBottomPattern)).ToList();

					// The flag first records a bottom-pattern match, and is later reused to mark
					// that the rows were trimmed by the bottom limit, so either case triggers the
					// refresh.
					Boolean found_bottom_pattern = false;

					if (columns_with_bottom_patterns.Count > 0)
					{
						// Generate regex's for the columns with bottom patterns
						var column_regexes = columns_with_bottom_patterns.Select(i => NewRegexNoThrow(input_document.Columns[i].GridBottomPattern, logger)).ToList();

						// The scan starts at row 1, so row 0 is never tested against bottom
						// patterns. It stops at the first matching row, and a match at row 3 keeps
						// row locations 0 to 3.
						var grid_row_index = 1;
						while (grid_row_index < grid_recognition_results.RowCount && !found_bottom_pattern)
						{
							// A column whose regex is null counts as no match, and missing cell
							// text is tested as an empty string. One matching column is enough to
							// end the scan.
							found_bottom_pattern = columns_with_bottom_patterns.Select((column_index, i) => column_regexes[i]?.IsMatch(grid_recognition_results[new OcrCellPosition(new OcrColumnIndex(column_index), new OcrRowIndex(grid_row_index))].Text ?? string.Empty) ?? false).Any(match => match);

							if (found_bottom_pattern)
							{
								grid_recognition_results.BottomPatternFound = true;
								grid_recognition_results.RowLocations = grid_recognition_results.RowLocations.Take(grid_row_index + 1).ToList();
							}
							++grid_row_index;
						}
					}

					// Takes the larger of the two bottoms. When both are zero or less there is no
					// limit and the rows are left untouched.
					var grid_bottom_limit = Math.Max(grid_recognition_results.WhitespaceGridBottom, grid_recognition_results.HeaderlessGridCalculatedBounds.Bottom);
					if (!grid_recognition_results.BottomPatternFound && grid_bottom_limit > 0)
					{
						// Row locations are kept up to the first one past the limit. With a limit
						// of 800 and locations 100, 400, 790, 820 and 900, the first three are
						// kept.
						grid_recognition_results.RowLocations = grid_recognition_results.RowLocations.TakeWhile(l => l <= grid_bottom_limit).ToList();
						found_bottom_pattern = true;
					}

					if (found_bottom_pattern)
					{
						// Runs whenever rows were cut by a pattern or by the limit, because the
						// cell contents must match the shortened row list.
						grid_recognition_results.RefreshCellContents(true);
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				logger.LogError("{ex}", ex);
				return false;
			}
		}

		/// <summary>
		/// Maps the document's configured boundaries onto the grid zone, or splits the zone evenly
		/// when the number of boundaries does not fit the column count. For an even split of a zone
		/// 1000 wide into 3 columns, the step is round(333.33) = 333, giving Left, Left+333,
		/// Left+666 and Right, so the last column takes the rounding remainder.
		/// </summary>
		public static List<int> GetDocumentColumnLocationsOrDefault(Rectangle grid_zone, GridInputDocumentConfiguration input_document, ILogger logger)
		{
			var grid_zone_width = grid_zone.Width;
			var document_column_locations = input_document.ColumnLocations;

			if (document_column_locations.Count != (input_document.Columns.Count + 1))
			{
				logger.LogWarning($"Using default locations as there are {Math.Max(0, document_column_locations.Count - 1)} column location details when {input_document.Columns.Count} are required for input document '{input_document.Name}'");

				var default_column_width = Convert.ToInt32(Math.Round(Convert.ToDecimal(grid_zone_width) / Convert.ToDecimal(input_document.Columns.Count), MidpointRounding.AwayFromZero));

				return Enumerable.Range(0, input_document.Columns.Count).Select(i => grid_zone.Left + (i * default_column_width)).Concat([grid_zone.Right]).ToList();
			}

			// The configured span from the first boundary to the last acts as the unit that each
			// gap is scaled against.
			var configured_columns_units_width = document_column_locations.Last() - document_column_locations.First();
			var actual_column_locations = new List<int>
			{
				grid_zone.Left
			};
			// Inner boundaries only: the first is pinned to grid_zone.Left and the last to
			// grid_zone.Right. Each gap is scaled to the zone width and added to the previous
			// actual boundary, so rounding accumulates until Right absorbs it. Configured 0, 25,
			// 100 on a zone at Left 50 and 400 wide gives 50, 150, 450.
			for (var i = 1; i < document_column_locations.Count - 1; i++)
			{
				actual_column_locations.Add(actual_column_locations.Last() + Convert.ToInt32(Math.Round(((document_column_locations[i] - document_column_locations[i - 1]) / configured_columns_units_width) * grid_zone_width, MidpointRounding.AwayFromZero)));
			}
			actual_column_locations.Add(grid_zone.Right);

			return actual_column_locations;
		}

		/// <summary>
		/// Returns false when neither page statistics nor a previous grid page exist. Page
		/// statistics take precedence, and only the first entry is used. Its averages are fractions
		/// of the image size, so a LeftAverage of 0.1 on an image 2480 wide gives 248.
		/// </summary>
		private static Boolean LocateHeadlessGridArea(GridRecognitionResults grid_recognition_results, List<GridPageStats> page_stats, GridProcessingTable previous_grid_page, ILogger logger)
		{
			try
			{
				if (page_stats.Count == 0 && previous_grid_page == null)
				{
					logger.LogWarning("Unable to locate headerless grid as there are no statistics available");
					return false;
				}

				if (page_stats.Count > 0)
				{
					var previous_page_stats = page_stats.First();

					var grid_left = Convert.ToInt32(Math.Round(previous_page_stats.LeftAverage * grid_recognition_results.ImageDimensions.Width, MidpointRounding.AwayFromZero));
					var grid_top = Convert.ToInt32(Math.Round(previous_page_stats.TopAverage * grid_recognition_results.ImageDimensions.Height, MidpointRounding.AwayFromZero));
					var grid_right = Convert.ToInt32(Math.Round(previous_page_stats.RightAverage * grid_recognition_results.ImageDimensions.Width, MidpointRounding.AwayFromZero));
					var grid_bottom = Convert.ToInt32(Math.Round(previous_page_stats.BottomAverage * grid_recognition_results.ImageDimensions.Height, MidpointRounding.AwayFromZero));

					grid_recognition_results.HeaderlessGridCalculatedBounds = Rectangle.FromLTRB(grid_left, grid_top, grid_right, grid_bottom);
				}
				else
				{
					//***If there are no page stats, we have a single grid previous page.
					//This will be relatively close to our current grid and should have the same dimensions if the scan settings have
					//not changed.
					var previous_result_dimensions = previous_grid_page.RecognitionResult.GridDimensions;
					// The previous grid bounds are divided by the previous image size and then
					// multiplied by the current size, so a resolution change rescales them. A left
					// of 200 on a width of 2000 gives 0.1, which is 250 on a width of 2500.
					var previous_result_image_dimensions = previous_grid_page.RecognitionResult.ImageDimensions;

					var left_normalised = Convert.ToDouble(previous_result_dimensions.Left) / Convert.ToDouble(previous_result_image_dimensions.Width);
					var top_normalised = Convert.ToDouble(previous_result_dimensions.Top) / Convert.ToDouble(previous_result_image_dimensions.Height);
					var right_normalised = Convert.ToDouble(previous_result_dimensions.Right) / Convert.ToDouble(previous_result_image_dimensions.Width);
					var bottom_normalised = Convert.ToDouble(previous_result_dimensions.Bottom) / Convert.ToDouble(previous_result_image_dimensions.Height);

					var grid_left = Convert.ToInt32(Math.Round(left_normalised * grid_recognition_results.ImageDimensions.Width, MidpointRounding.AwayFromZero));
					var grid_top = Convert.ToInt32(Math.Round(top_normalised * grid_recognition_results.ImageDimensions.Height, MidpointRounding.AwayFromZero));
					var grid_right = Convert.ToInt32(Math.Round(right_normalised * grid_recognition_results.ImageDimensions.Width, MidpointRounding.AwayFromZero));
					var grid_bottom = Convert.ToInt32(Math.Round(bottom_normalised * grid_recognition_results.ImageDimensions.Height, MidpointRounding.AwayFromZero));

					grid_recognition_results.HeaderlessGridCalculatedBounds = Rectangle.FromLTRB(grid_left, grid_top, grid_right, grid_bottom);
				}

				return true;
			}
			catch (Exception ex)
			{
				logger.LogError("{ex}", ex);
				return false;
			}
		}

		/// <summary>
		/// On an exception, the input results are returned alone in a list. With input documents,
		/// the keyword regex is built from every configured column name: each name is split on
		/// spaces, deduplicated ignoring case, escaped and anchored, so that a word must equal a
		/// whole name word. For example, "Unit Price" and "Qty" give ^Unit$|^Price$|^Qty$. Without
		/// input documents, header_key_words are joined unanchored and used as raw regex.
		/// </summary>
		private static List<GridRecognitionResults> LocateGridsUsingHeaderRow(GridRecognitionResults grid_recognition_results, String[] header_key_words, List<GridInputDocumentConfiguration> input_documents, ILogger logger)
		{
			try
			{
				logger.LogInformation("Locating Headers");

				// Cleared on the source before it is cloned once per header result.
				grid_recognition_results.HeaderWords = [];

				var header_keyword_regex = input_documents.Count > 0
					? new Regex($"^{String.Join("$|^", input_documents.SelectMany(doc => Enumerable.Range(0, doc.Columns.Count).Select(c => doc.Columns[c].Name)).Where(s => !String.IsNullOrEmpty(s)).SelectMany(s => s.Split(' ')).Where(w => !String.IsNullOrEmpty(w)).Distinct(StringComparer.CurrentCultureIgnoreCase).Select(w => Regex.Escape(w)))}$", RegexOptions.IgnoreCase)
					: new Regex(String.Join("|", header_key_words), RegexOptions.IgnoreCase);


				var words_to_search = grid_recognition_results.PageWords;
				if (grid_recognition_results.SearchingForHeaderlessGrid)
				{
					// The headerless area keeps the calculated left, top and right but reaches
					// down to the zone bottom, and a word is kept only when its whole area lies
					// inside.
					var headerless_bounds = Rectangle.FromLTRB(
						grid_recognition_results.HeaderlessGridCalculatedBounds.Left,
						grid_recognition_results.HeaderlessGridCalculatedBounds.Top,
						grid_recognition_results.HeaderlessGridCalculatedBounds.Right,
						grid_recognition_results.ZoneRect.Bottom);

					words_to_search = grid_recognition_results.PageWords.Where(word => headerless_bounds.Contains(word.Area)).ToArray();
				}

				// Candidates are indexes into words_to_search, not into PageWords.
				var header_candidates = Enumerable.Range(0, words_to_search.Length).Where(i => ContainsHeaderKeywords(words_to_search[i].Text, header_keyword_regex)).ToList();
				// For a user-defined grid zone, word 0 is always added as the first candidate.
				if ((grid_recognition_results.GridZoneSpecified == true) && !header_candidates.Contains(0))
				{
					header_candidates.Insert(0, 0);
				}

				var header_results = DiscoverHeaders(words_to_search, grid_recognition_results.GridZoneSpecified, header_candidates, logger).Select(h =>
				{
					var result = grid_recognition_results.Clone();
					result.HeaderResult = h;
					return result;
				}).ToList();

				foreach (var result in header_results)
				{
					var header_bounds = result.HeaderResult.Bounds;

					logger.LogInformation($"Header - Top {header_bounds.Top - 1} Bottom {header_bounds.Bottom + 1}");

					// The band is widened by one pixel each side, matching the values logged
					// above. A negative top skips word collection, which leaves GridWords empty
					// and drops this result at the end.
					var result_header_top = header_bounds.Top - 1;
					var result_header_bottom = header_bounds.Bottom + 1;

					var words_to_search_list = new List<RecognitionWord>();
					if (result_header_top >= 0)
					{
						var result_header_words = new List<RecognitionWord>();

						var ocr_word_end_y = 0;
						// Words that end above the band are skipped, and every other word becomes
						// a grid word. A word that starts at or above the band bottom is also a
						// header word and can stretch the band. With a band of 100 to 120, a word
						// at top 115 and height 20 moves the bottom to 134, so a later word
						// starting at 130 also joins the header.
						for (var w = 0; w < words_to_search.Length; w++)
						{
							ocr_word_end_y = words_to_search[w].Top + (words_to_search[w].Height - 1);

							if (ocr_word_end_y < result_header_top)
							{
								continue;
							}

							if (words_to_search[w].Top <= result_header_bottom)
							{
								result_header_words.Add(words_to_search[w]);

								if (words_to_search[w].Top < result_header_top)
								{
									result_header_top = words_to_search[w].Top;
								}

								if (ocr_word_end_y > result_header_bottom)
								{
									result_header_bottom = ocr_word_end_y;
								}
							}

							words_to_search_list.Add(words_to_search[w]);
						}

						result.HeaderWords = result_header_words.ToArray();

						// Only when header words were found does the grid top move up to the
						// header top and the header dimensions get set.
						if (result_header_words.Count > 0)
						{
							result.GridDimensions = Rectangle.FromLTRB(result.GridDimensions.Left, result_header_top, result.GridDimensions.Right, result.GridDimensions.Bottom);
							result.HeaderDimensions = Rectangle.FromLTRB(result.GridDimensions.Left, result_header_top, result.GridDimensions.Right, result_header_bottom);
						}
					}

					logger.LogInformation($"Header Results: {result.HeaderWords.Length}");

					result.GridWords = words_to_search_list.ToArray();

					logger.LogInformation($"Grid Results: {words_to_search_list.Count}");
				}

				// Results without any grid words are dropped.
				return header_results.Where(g => g.GridWords.Length != 0).ToList();
			}
			catch (Exception ex)
			{
				logger.LogError("{ex}", ex);
				return new List<GridRecognitionResults>() { grid_recognition_results };
			}
		}

		/// <summary>
		/// With no candidates, a single empty header is returned. With one candidate, the header is
		/// that single word. Otherwise the candidate words are grouped into rows, and a new group
		/// starts when the gap above a row is larger than that row's height: a previous bottom of
		/// 200 plus a height of 30 is below a top of 240, so a new group starts. A user-defined
		/// zone keeps only the first group. Otherwise all groups are ranked by most distinct texts,
		/// then most uppercase letters, then the smallest lowest-word top.
		/// </summary>
		private static List<GridHeaderResult> DiscoverHeaders(RecognitionWord[] words_to_search, Boolean grid_zone_specified, IList<int> header_candidates, ILogger logger)
		{
			var header_result = new GridHeaderResult();
			if (header_candidates == null || !header_candidates.Any())
			{
				return new List<GridHeaderResult> { header_result };
			}

			// This single-word row is replaced by the first grouped row once there are two or more
			// candidates.
			header_result.Rows.Add(new GridRowResult(new List<RecognitionWord>() { words_to_search[header_candidates[0]] }));
			if (header_candidates.Take(2).Count() == 1)
			{
				return new List<GridHeaderResult> { header_result };
			}

			var grid_rows = GridRowResult.RowsFromWords(header_candidates.Select(word_index => words_to_search[word_index]), logger);
			header_result.Rows[0] = grid_rows[0];

			var result_groups = new List<GridHeaderResult> { header_result };
			logger.LogInformation($"Row {result_groups.Last().Rows.Count} appended to group {result_groups.Count} with words '{string.Join("','", grid_rows[0].Words.Select(w => w.Text))}'");

			var previous_grid_row_results = grid_rows[0];
			foreach (var grid_row in grid_rows.Skip(1))
			{
				var grid_row_bounds = grid_row.ConfidentBounds;
				var gap_between_grid_rows = previous_grid_row_results.ConfidentBounds.Bottom + grid_row_bounds.Height < grid_row_bounds.Top;
				if (gap_between_grid_rows)
				{
					// New grid group
					result_groups.Add(new GridHeaderResult());
				}

				result_groups.Last().Rows.Add(grid_row);
				logger.LogInformation($"Row {result_groups.Last().Rows.Count} appended to group {result_groups.Count} with words '{string.Join("','", grid_row.Words.Select(w => w.Text))}'");

				previous_grid_row_results = grid_row;
			}

			if (grid_zone_specified)
			{
				logger.LogInformation($"Selecting the topmost group from {result_groups.Count} possible headers for a user defined grid");
				return result_groups.Take(1).ToList();
			}

			var top_result_group = result_groups
				.OrderByDescending(header => header.Words.Select(word => word.Text).Distinct().Count())
				.ThenByDescending(header => header.Words.Sum(w => w.Text.Count(c => char.IsUpper(c))))
				.ThenBy(header => header.Words.Max(w => w.Top))
				.ToList();

			return top_result_group;
		}

		private static Boolean ContainsHeaderKeywords(String text_value, Regex reg_ex)
		{
			// Null or empty text never counts as a header keyword.
			if (String.IsNullOrEmpty(text_value))
			{
				return false;
			}

			return reg_ex.IsMatch(text_value);
		}

		/// <summary>
		/// Null text is never significant. Other text counts when it passes TextIsSignificant or
		/// when Confidence is above 10.
		/// </summary>
		internal static Boolean WordIsSignificant(RecognitionWord ocr_word)
		{
			if (ocr_word.Text == null)
			{
				return false;
			}

			return TextIsSignificant(ocr_word.Text) || ocr_word.Confidence > 10;
		}

		private static Boolean TextIsSignificant(String text)
		{
			// Two-character text containing '.' or ',' is rejected, so "1." and ",5" fail while
			// "ab" passes. Single characters always fail here.
			if ((text.Length == 2) && new Regex("[.,]").IsMatch(text))
			{
				return false;
			}

			return text.Length > 1;
		}

		internal static Rectangle OcrWordDimensions(RecognitionWord ocr_word)
		{
			return new Rectangle(ocr_word.Left, ocr_word.Top, ocr_word.Width, ocr_word.Height);
		}

		/// <summary>
		/// Writes each row as pipe-separated cell texts at trace level, and writes an empty-grid
		/// marker when there are no rows or no columns.
		/// </summary>
		internal static void DebugGrid(GridRecognitionResults grid, ILogger logger)
		{
			if (grid.RowCount == 0 || grid.ColumnCount == 0)
			{
				logger.LogTrace("[(empty grid)]");
				return;
			}

			for (var row_index = 0; row_index < grid.RowCount; row_index++)
			{
				var output = "| ";
				for (var column_index = 0; column_index < grid.ColumnCount; column_index++)
				{
					output += grid[new OcrCellPosition(new OcrColumnIndex(column_index), new OcrRowIndex(row_index))].Text + " | ";
				}
				logger.LogTrace(output.Trim());
			}
		}

		/// <summary>
		/// Uses the lookup data source and asks for value pairs, which are only produced when the
		/// result has two or more columns.
		/// </summary>
		internal static Boolean QueryOdbcCellValue(IDataSourceLookupHandlerFactory data_source_lookup_handler_factory, GridOutputColumnConfiguration output_column, String sql_statement, ILogger logger, out List<CellListItem> list_items)
		{
			return QueryOdbcOutputValue(data_source_lookup_handler_factory, output_column.LookupDataSource, sql_statement, true, logger, out list_items);
		}

		internal static String[] QueryOdbcValidationValue(IDataSourceLookupHandlerFactory data_source_lookup_handler_factory, GridOutputColumnConfiguration output_column, String sql_statement, ILogger logger)
		{
			return QueryOdbcValue(data_source_lookup_handler_factory, output_column.ValidationDataSource, sql_statement, logger);
		}

		/// <summary>
		/// Runs through the same validation data source and QueryOdbcValue path as
		/// QueryOdbcValidationValue.
		/// </summary>
		internal static String[] QueryOdbcTotalValue(IDataSourceLookupHandlerFactory data_source_lookup_handler_factory, GridOutputColumnConfiguration output_column, String sql_statement, ILogger logger)
		{
			return QueryOdbcValue(data_source_lookup_handler_factory, output_column.ValidationDataSource, sql_statement, logger);
		}

		/// <summary>
		/// Blocks the caller until the async lookup completes. A failed lookup or an exception
		/// yields false and an empty list, and exceptions are logged only at debug level.
		/// </summary>
		private static Boolean QueryOdbcOutputValue(IDataSourceLookupHandlerFactory data_source_lookup_handler_factory, DataSourceConnectionSettings data_source, String sql_statement, Boolean collect_output_values, ILogger logger, out List<CellListItem> list_items)
		{
			try
			{
				logger.LogInformation("statement: " + sql_statement);
				var lookup_parameters = new DataSourceLookupParameters
				{
					DataSource = data_source,
					CurrentValue = string.Empty,
					SqlQuery = sql_statement
				};

				var query_result = KfiOdbc.ExecuteLookupAsync(data_source_lookup_handler_factory, lookup_parameters, CancellationToken.None, logger).GetAwaiter().GetResult();
				if (query_result.Succeeded)
				{
					list_items = DataTableToCellListItems(collect_output_values, query_result.DataTable);
					return true;
				}

				list_items = [];
				return false;
			}
			catch (Exception ex)
			{
				logger.LogDebug("(suppressed error) {ex}", ex);
				list_items = [];
			}

			return false;
		}

		/// <summary>
		/// A null table gives an empty list. Value pairs are built only when requested and the
		/// table has at least two columns; the first column is the first argument and the second
		/// column the second, and any further columns are ignored.
		/// </summary>
		private static List<CellListItem> DataTableToCellListItems(Boolean collect_output_values, DataTable query_result)
		{
			if (query_result != null)
			{
				var result = new List<CellListItem>(query_result.Rows.Count);
				collect_output_values = collect_output_values && query_result.Columns.Count > 1;
				if (query_result.Rows.Count > 0)
				{
					for (var i = 0; i < query_result.Rows.Count; i++)
					{
						if (collect_output_values)
						{
							result.Add(new CellListItem(query_result.Rows[i][0].ToNonNullString(), query_result.Rows[i][1].ToNonNullString()));
						}
						else
						{
							result.Add(new CellListItem(query_result.Rows[i][0].ToNonNullString()));
						}
					}
				}
				return result;
			}
			else
			{
				return new List<CellListItem>(0);
			}
		}

		/// <summary>
		/// grid_query_results stays null unless the lookup succeeds. A failed lookup logs its error
		/// message as a warning, while an exception is logged as an error.
		/// </summary>
		private static Boolean QueryOdbcGrid(DataSourceLookupParameters lookup_parameters, IDataSourceLookupHandlerFactory data_source_lookup_handler_factory, ILogger logger, out GridDocument.GridQueryResults grid_query_results)
		{
			grid_query_results = null;

			try
			{
				var query_result = KfiOdbc.ExecuteLookupAsync(data_source_lookup_handler_factory, lookup_parameters, CancellationToken.None, logger).GetAwaiter().GetResult();
				if (query_result.Succeeded)
				{
					grid_query_results = ConvertDataTableToGridQueryResults(query_result.DataTable);
					return true;
				}

				logger.LogWarning(query_result.ErrorMessage);
				return false;
			}
			catch (Exception ex)
			{
				logger.LogError("{ex}", ex);
				return false;
			}
		}

		/// <summary>
		/// The first row of Cells holds the column names, followed by each data row's values as
		/// non-null strings. A null table gives null.
		/// </summary>
		private static GridDocument.GridQueryResults ConvertDataTableToGridQueryResults(DataTable data_table)
		{
			if (data_table == null)
			{
				return null;
			}

			var return_value = new GridDocument.GridQueryResults();
			return_value.Cells.AddRow(data_table.Columns.Cast<DataColumn>().Select(c => c.ColumnName ?? String.Empty));
			return_value.Cells.AddRows(data_table.Rows.Cast<DataRow>().Select(r => r.ItemArray.Select(i => i.ToNonNullString())));

			return return_value;
		}
	}
}
