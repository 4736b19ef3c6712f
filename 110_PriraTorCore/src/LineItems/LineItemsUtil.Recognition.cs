/*
 * Decides whether a grid field's line items are accepted automatically, routed as an exception, or
 * shown to the user in a dialog. PerformGridRecognition stores a grid result in the field state.
 * When that result is empty, it builds a GridDocument, trims skipped pages, then processes pages
 * one by one. Each page is judged by GetCurrentTableAutoRouteResult, and the whole document is
 * then judged by GetGridDocumentAutoRouteResult. Each check returns one of three outcomes, and the
 * exception outcome comes from the processing options. The small nested classes hold header-word
 * matching data, and the extension methods classify grid source types.
 */
using System.Data;
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.BarcodeExport;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.LineItems.Events;
using PriraTor.Core.LineItems.Models;
using PriraTor.Core.LineItems.Services;
using PriraTor.Core.Placeholders;
using PriraTor.Drawing.Extensions;
using PriraTor.IO;
using PriraTor.Kfis.Models;
using PriraTor.LineItems;
using PriraTor.Logging.Extensions;
using PriraTor.Ocr;
using PriraTor.Ocr.Models;
using PriraTor.Placeholders;
using PriraTor.Primitives;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using PriraTor.Core.Data;

namespace PriraTor.Core.LineItems;

public static partial class LineItemsUtil
{
    /// <summary>
    /// Returns only the display value of each row from QueryOdbcOutputValue, called with false as
    /// its fourth argument; when that call reports failure the result is an empty array rather than
    /// null.
    /// </summary>
    private static string[] QueryOdbcValue(
        IDataSourceLookupHandlerFactory data_source_lookup_handler_factory,
        DataSourceConnectionSettings data_source,
        string sql_statement,
        ILogger logger
    )
    {
        if (
            QueryOdbcOutputValue(
                data_source_lookup_handler_factory,
                data_source,
                sql_statement,
                false,
                logger,
                out var values
            )
        )
        {
            return values.Select(i => i.DisplayValue).ToArray();
        }

        return [];
    }

    /// <summary>
    /// Basic mode is the fallback: a null configuration or any exception while reading it yields
    /// true. Otherwise it is true only when there is no new-map prompt, no input or output
    /// documents, and at least one header keyword.
    /// </summary>
    internal static bool IsBasicMode(KfiFieldConfiguration kfi_field, ILogger logger)
    {
        try
        {
            if (kfi_field == null)
            {
                return true;
            }

            return !kfi_field.GridShowNewMapPrompt
                   && !kfi_field.GridInputDocuments.Any()
                   && !kfi_field.GridOutputDocuments.Any()
                   && kfi_field.GridHeaderKeywords.Any();
        }
        catch (Exception ex)
        {
            // The exception is logged and swallowed, so callers always get a usable answer.
            logger.LogError("{ex}", ex);
            return true;
        }
    }

    /// <summary>
    /// Always returns the grid result that is stored in the field state, including after an early
    /// return, a data-source error or a swallowed exception. IsValid is set only on the automatic
    /// paths and the data-source error path.
    /// </summary>
    public static GridResult PerformGridRecognition(
        IWrappedWindowReference owner,
        IDocumentSummary document_info,
        int page_number,
        int following_page_count,
        KfiContext kfi_context,
        KfiFieldContext field_context,
        PlaceholderReplacer placeholder_replacer,
        ILineItemsProcessingDialog processing_dialog,
        IGridProfileManager profile_manager,
        AppContext app_context,
        GridProcessingOptions processing_options,
        IMemoryServices memory_services,
        ILogger logger
    )
    {
        // Captured before the tables are replaced by copies below, so the dialog at the end
        // receives the previous tables themselves rather than the copies.
        var gt = ((GridResult?)field_context.State.GridResult)?.GridTables;
        var grid_result = (GridResult?)field_context.State.GridResult ?? new GridResult();
        // A non-empty previous result is copied for this page range and recognition is skipped.
        // The outcome then stays Manual, so the dialog is shown unless the data-source error check
        // returns first.
        if (!grid_result.IsEmpty)
        {
            // create copies of the previous grid
            grid_result.GridTables = grid_result.GridTables.Copy(
                page_number,
                following_page_count,
                placeholder_replacer,
                processing_options.IsHeadless
            );
        }

        // always reset state
        field_context.State.GridResult = grid_result;

        // Without an app context the state is still reset above, but no recognition or dialog
        // happens.
        if (app_context == null)
        {
            return grid_result;
        }

        try
        {
            // GridMaxPageCount caps the range when positive and removes that many trailing pages
            // when negative, always keeping at least one page; zero means no limit. With 10 pages:
            // 4 gives 4, -3 gives 7, and -12 gives 1.
            if (following_page_count > 1)
            {
                var max_pages = field_context.FieldConfiguration.GridMaxPageCount;
                if (max_pages > 0)
                {
                    following_page_count = Math.Min(following_page_count, max_pages);
                }
                else if (max_pages < 0)
                {
                    following_page_count = Math.Max(1, following_page_count + max_pages);
                }
            }

            // Starts as Manual so that, when recognition is skipped, control falls through to the
            // dialog.
            var result = new AutoValidationResult { ResultType = AutoValidationResultTypes.Manual };

            if (grid_result.IsEmpty)
            {
                // An imported index file is passed on only when its current location has an .xml
                // extension; otherwise the grid document receives an empty string.
                string? import_index_file = null;
                if (
                    document_info.ImportedIndexFile != null
                    && PathUtil.FileHasExtension(
                        document_info.ImportedIndexFile.CurrentLocation,
                        ".xml"
                    )
                )
                {
                    import_index_file = document_info.ImportedIndexFile.CurrentLocation;
                }

                var ui_context = new ConnectorUIContext
                {
                    DialogFilter = DialogFilter.None,
                    HeadlessMode = processing_options.IsHeadless,
                    OwnerWindow = owner,
                    ItemProgressFactory = new NullItemProgressFactory(logger)
                };

                grid_result.GridTables = new GridDocument(
                    page_number,
                    following_page_count,
                    import_index_file ?? string.Empty,
                    kfi_context,
                    field_context,
                    profile_manager,
                    placeholder_replacer,
                    app_context,
                    kfi_context.IntegrationEvents,
                    kfi_context.ConnectorActionExecutorFactory,
                    ui_context,
                    processing_options.IsHeadless,
                    memory_services,
                    logger
                );

                // perform auto recognition on all grid pages
                var to_recognise = true;
                grid_result.GridTables.AcquirePossibleInputDocuments();

                // Skip Start pages if we need to.
                if (grid_result.GridTables.StartPagesToSkip > 0)
                {
                    // The skip must leave at least one page: with 3 pages, skipping 3 only logs a
                    // warning and nothing is skipped.
                    if (grid_result.GridTables.StartPagesToSkip < following_page_count)
                    {
                        logger.LogInformation(
                            $"Skipping {grid_result.GridTables.StartPagesToSkip} pages"
                        );
                        grid_result.GridTables.SkipStartPages(grid_result.GridTables.StartPagesToSkip);
                    }
                    else
                    {
                        logger.LogWarning(
                            $"Unable to skip {grid_result.GridTables.StartPagesToSkip} pages from the start of the document with only {following_page_count} pages"
                        );
                    }
                }

                // Skip End Pages if we need to.
                if (grid_result.GridTables.EndPagesToSkip > 0)
                {
                    // Start and end skips together must leave a page. With 10 pages, 2 start and 3
                    // end gives 5 < 10, so following_page_count becomes 7 and LastPage drops by 3.
                    // The start skip itself does not reduce following_page_count.
                    if (grid_result.GridTables.StartPagesToSkip + grid_result.GridTables.EndPagesToSkip < following_page_count)
                    {
                        logger.LogInformation(
                            $"Skipping {grid_result.GridTables.EndPagesToSkip} pages from the end of the document"
                        );
                        // The grid document's last page is moved back, so the loop below, which
                        // stops on the document's last page, never reaches the trailing pages.
                        following_page_count -= grid_result.GridTables.EndPagesToSkip;
                        grid_result.GridTables.LastPage -= grid_result.GridTables.EndPagesToSkip;
                    }
                    else
                    {
                        logger.LogWarning(
                            $"Unable to skip {grid_result.GridTables.EndPagesToSkip} pages from the end of the document with only {following_page_count} pages"
                        );
                    }
                }

                // At least one page is always processed. Paging continues only while the current
                // page is auto-valid, the source is a recognition type, and the last page or a
                // last-page pattern has not been reached. When the loop ends, result holds the
                // last processed page's outcome.
                while (to_recognise)
                {
                    grid_result.GridTables.ProcessPage(owner);
                    result = GetCurrentTableAutoRouteResult(
                        field_context.FieldConfiguration,
                        grid_result.GridTables,
                        processing_options,
                        logger
                    );
                    to_recognise =
                        result.ResultType == AutoValidationResultTypes.AutoValid
                        && IsRecognitionSource(grid_result.GridTables.SourceType)
                        && !grid_result.GridTables.OnLastPage
                        && !grid_result.GridTables.MatchedLastPagePattern;
                    if (to_recognise)
                    {
                        grid_result.GridTables.MoveToNextPage();
                    }
                }

                // make sure the whole grid is valid
                if (result.ResultType == AutoValidationResultTypes.AutoValid)
                {
                    // The loop may stop with AutoValid on the last page or on a non-recognition
                    // source, so the column checks across all pages run only when every processed
                    // page passed.
                    result = GetGridDocumentAutoRouteResult(
                        grid_result.GridTables,
                        processing_options,
                        logger
                    );
                }
            }

            // AutoValid marks the grid valid and applies it to the field; AutoException marks it
            // invalid with no dialog; Manual opens the dialog.
            if (result.ResultType == AutoValidationResultTypes.AutoValid)
            {
                logger.LogInformation("Auto accepting valid grid");
                grid_result.IsValid = true;

                // apply any info that require recreation of the PSIFieldData (and pdfs)
                grid_result.GridTables.ApplyGridInfoToField();
            }
            else if (result.ResultType == AutoValidationResultTypes.AutoException)
            {
                logger.LogInformation("Auto routing grid with exceptions");
                grid_result.IsValid = false;
            }
            else
            {
                // For tabular and column-map sources with invalid query results, the dialog is not
                // shown. A warning notification lists each validation error on its own indented,
                // quoted line, for example "   'bad column'".
                if (IsDataSource(grid_result.GridTables.SourceType))
                {
                    // show error message
                    if (grid_result.GridTables.Primary?.QueryResults != null &&
                        !grid_result.GridTables.Primary.QueryResults.IsValid)
                    {
                        var error = new NotificationEvent(
                            "Document could not be processed due to the following configuration errors:\n" +
                            string.Join("\n",
                                grid_result.GridTables.Primary.QueryResults.ValidationErrors.Select(m =>
                                    $"   '{m}'")),
                            "Grid Processing Failed");

                        kfi_context.EventNotifier.NotifyWarning(error);
                        grid_result.IsValid = false;
                        return grid_result;
                    }
                }

                // Receives the tables captured before copying (null on a first run) alongside the
                // freshly stored result.
                processing_dialog.ShowDialog(
                    owner,
                    page_number,
                    kfi_context,
                    field_context,
                    profile_manager,
                    grid_result,
                    gt
                );
            }
        }
        catch (Exception ex)
        {
            // Errors are logged and swallowed; the caller gets the grid result in whatever state
            // it reached, with IsValid left as it was.
            logger.LogError("{ex}", ex);
        }

        return grid_result;
    }

    /// <summary>
    /// ExceptionMessage is filled only for failure outcomes; PerformGridRecognition reads only
    /// ResultType.
    /// </summary>
    private class AutoValidationResult
    {
        public AutoValidationResultTypes ResultType { get; init; }

        public string ExceptionMessage { get; init; } = string.Empty;
    }

    /// <summary>
    /// When auto-processing is off and the run is not headless, the result is Manual at once;
    /// headless runs are always evaluated. Otherwise the checks run in order: a grid exists, it has
    /// rows, its cells validate, there is no low-confidence OCR, and it is either a Grid source or
    /// has an input document. The first failing check sets the message that is logged and returned.
    /// </summary>
    private static AutoValidationResult GetCurrentTableAutoRouteResult(
        KfiFieldConfiguration field,
        GridDocument grid_document,
        GridProcessingOptions processing_options,
        ILogger logger
    )
    {
        if (!field.GridAutoProcess && !processing_options.IsHeadless)
        {
            return new AutoValidationResult { ResultType = AutoValidationResultTypes.Manual };
        }

        var current_table = grid_document.Current;
        var error_message = string.Empty;
        if (current_table.HasAnyGrid)
        {
            // make sure we have some rows
            if (current_table.RowCount > 0)
            {
                if (current_table.IsValid())
                {
                    // make sure there are no low confidence characters
                    if (!current_table.HasLowConfidenceOcr(processing_options.IsHeadless))
                    {
                        // make sure if we're in document recognition mode we have validated with an input document
                        // first page might not have an input document if it has no grid
                        if (
                            grid_document.SourceType == GridSourceTypes.Grid
                            || current_table.InputDocument != null
                        )
                        {
                            return new AutoValidationResult { ResultType = AutoValidationResultTypes.AutoValid };
                        }

                        error_message = $"No matching input document was found for the grid on page {grid_document.CurrentPage}";
                    }
                    else
                    {
                        error_message = $"Grid on page {grid_document.CurrentPage} has one or more low confidence OCR results";
                    }
                }
                else
                {
                    // Each failing cell is logged before the summary warning so the log shows
                    // which values broke validation.
                    LogCellErrors(current_table, logger);
                    error_message = $"Grid on page {grid_document.CurrentPage} failed cell validation";
                }
            }
            else
            {
                error_message = $"Grid on page {grid_document.CurrentPage} has no rows";
            }
        }
        else
        {
            error_message = $"No grid found on page {grid_document.CurrentPage}";
        }

        logger.LogWarning(error_message);
        return new AutoValidationResult
        {
            ResultType = GetAutoRouteExceptionResult(processing_options),
            ExceptionMessage = error_message
        };
    }

    /// <summary>
    /// Rows and columns are reported 1-based: a cell at row index 0 and column index 2 is logged as
    /// "row 1 and column 3".
    /// </summary>
    private static void LogCellErrors(GridProcessingTable current_table, ILogger logger)
    {
        foreach (var position in current_table.CellsWithErrors())
        {
            var cell = current_table.Cell(position);
            logger.LogInformation(
                $"Invalid cell Value '{cell.Text}' in row {position.RowIndex.Value + 1} and column {position.ColumnIndex.Value + 1} - {string.Join(", ", cell.Errors.FormatCellErrors())}"
            );
        }
    }

    /// <summary>
    /// The errors value is treated as flags, so a cell with several errors yields several messages
    /// in this fixed order, joined with commas by the caller. Flags not tested here produce no
    /// text.
    /// </summary>
    private static IEnumerable<string> FormatCellErrors(this CellValidationErrors errors)
    {
        if (errors.HasFlag(CellValidationErrors.ComputeFailed))
        {
            yield return "Error calculating value";
        }

        if (errors.HasFlag(CellValidationErrors.FailedInputRegex))
        {
            yield return "Failed input regex validation";
        }

        if (errors.HasFlag(CellValidationErrors.FailedOutputRegex))
        {
            yield return "Failed output regex validation";
        }

        if (errors.HasFlag(CellValidationErrors.QueryFailed))
        {
            yield return "Query failed or returned no results";
        }

        if (errors.HasFlag(CellValidationErrors.ValueNotInLookup))
        {
            yield return "List does not contain the requested value";
        }

        if (errors.HasFlag(CellValidationErrors.FailedInputValidation))
        {
            yield return "Failed Input Validation";
        }

        if (errors.HasFlag(CellValidationErrors.FailedOutputValidation))
        {
            yield return "Failed Output Validation";
        }
    }

    /// <summary>
    /// Any setting other than Manual, including unlisted values, routes failures as exceptions, so
    /// only an explicit Manual setting leads to the dialog.
    /// </summary>
    private static AutoValidationResultTypes GetAutoRouteExceptionResult(GridProcessingOptions processing_options)
    {
        switch (processing_options.AutoValidationErrorHandling)
        {
            case AutoValidationErrorHandling.AutoException:
                return AutoValidationResultTypes.AutoException;
            case AutoValidationErrorHandling.Manual:
                return AutoValidationResultTypes.Manual;
            default:
                return AutoValidationResultTypes.AutoException;
        }
    }

    /// <summary>
    /// Checks all pages together after every page passed on its own. The message is pluralised by
    /// page count: 1 gives "The 1 grid page failed…", and 3 gives "The 3 grid pages failed…".
    /// </summary>
    private static AutoValidationResult GetGridDocumentAutoRouteResult(
        GridDocument grid_document,
        GridProcessingOptions processing_options,
        ILogger logger
    )
    {
        if (grid_document.IsValid())
        {
            return new AutoValidationResult { ResultType = AutoValidationResultTypes.AutoValid };
        }

        var error_message =
            $"The {grid_document.PageCount} grid page{(grid_document.PageCount > 1 ? "s" : string.Empty)} failed column validation";
        logger.LogWarning(error_message);
        return new AutoValidationResult
        {
            ResultType = GetAutoRouteExceptionResult(processing_options),
            ExceptionMessage = error_message
        };
    }

    /// <summary>
    /// Pairs an input document configuration with its match confidence and matched words; the
    /// row-skip counts default to zero.
    /// </summary>
    private class InputDocumentMatch(
        GridInputDocumentConfiguration document,
        decimal confidence,
        List<HeaderWordMatch> word_map,
        List<ExpectedWordMatch> expected_words,
        int top_rows_skipped = 0,
        int bottom_rows_skipped = 0)
    {
        public GridInputDocumentConfiguration Document { get; set; } = document;

        public decimal Confidence { get; set; } = confidence;

        public List<HeaderWordMatch> WordMap { get; set; } = word_map;

        public List<ExpectedWordMatch> ExpectedWords { get; set; } = expected_words;

        public int TopRowsSkipped { get; set; } = top_rows_skipped;

        public int BottomRowsSkipped { get; set; } = bottom_rows_skipped;
    }

    /// <summary>
    /// A MatchColumn or MatchWordIndex of -1 means the header word is not matched to any column.
    /// </summary>
    private class HeaderWordMatch
    {
        public HeaderWordMatch(RecognitionWord word, int column, int row, int sub_index)
        {
            Word = word;
            Position = new TableCellPosition(new TableColumnIndex(column), new TableRowIndex(row));
            PositionSubIndex = sub_index;
            MatchColumn = -1;
            MatchWordIndex = -1;
            AlternateText = null;
            Confidence = 0;
            IgnoreMatchColumn = [];
        }

        /// <summary>
        /// The current column is added to IgnoreMatchColumn before the reset, so each column a word
        /// is unmatched from is recorded. Calling this on an unmatched word records -1.
        /// </summary>
        public void Unmatch()
        {
            IgnoreMatchColumn.Add(MatchColumn);
            AlternateText = null;
            MatchColumn = -1;
            MatchWordIndex = -1;
            Confidence = 0;
        }

        public RecognitionWord Word { get; set; }

        public TableCellPosition Position { get; set; }
        public int PositionSubIndex { get; set; }

        public int MatchColumn { get; set; }

        public int MatchWordIndex { get; set; }

        public string? AlternateText { get; set; }

        public decimal Confidence { get; set; }

        public List<int> IgnoreMatchColumn { get; set; }

        /// <summary>
        /// AlternateText takes precedence over the recognised word's own text whenever it is set.
        /// </summary>
        public string Text => AlternateText ?? Word.Text;
    }

    /// <summary>
    /// For example, Build("Unit Price", 2) gives ("Unit", 2, 0) and ("Price", 2, 1). Splitting on
    /// single spaces means a double space produces an empty word between them.
    /// </summary>
    private class ExpectedWordMatch
    {
        public required string Text { get; init; }
        public required int MatchColumn { get; init; }
        public required int MatchWordIndex { get; init; }

        /// <summary>
        /// One expected word per space-separated word of a column name, carrying the column's
        /// index and the word's position within the name (null names give one empty word).
        /// </summary>
        public static IEnumerable<ExpectedWordMatch> Build(string column_name, int column_index) =>
            (column_name ?? string.Empty).Split(' ').Select((word, word_index) => new ExpectedWordMatch
            {
                Text = word,
                MatchColumn = column_index,
                MatchWordIndex = word_index
            });
    }

    /// <summary>
    /// Pairs a text value with a confidence score.
    /// </summary>
    private class WordConfidence(decimal confidence, string text)
    {
        public decimal Confidence { get; set; } = confidence;
        public string Text { get; set; } = text;
    }

    /// <summary>
    /// Grid plus the two prompt sources; only these let the recognition loop move on to the next
    /// page.
    /// </summary>
    public static bool IsRecognitionSource(this GridSourceTypes source)
    {
        return IsDocumentRecognitionSource(source) || source == GridSourceTypes.Grid;
    }

    public static bool IsDocumentRecognitionSource(this GridSourceTypes source)
    {
        // For these prompt sources, the page check above also requires a matched input document
        // before a page counts as auto-valid.
        return source is GridSourceTypes.AlignPrompt or GridSourceTypes.MapPrompt;
    }

    /// <summary>
    /// Only these three sources get the query validation-error notification instead of the dialog.
    /// </summary>
    public static bool IsDataSource(this GridSourceTypes source)
    {
        return source
            is GridSourceTypes.TabularRecognition
            or GridSourceTypes.TabularData
            or GridSourceTypes.ColumnMap;
    }
}
