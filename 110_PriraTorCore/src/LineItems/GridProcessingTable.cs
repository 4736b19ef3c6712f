/*
 * Holds an editable line-item grid: a header row and data rows of cells loaded from OCR
 * recognition or data-source query results, with input columns first and static output-only
 * columns after them. BuildGridTable maps input columns to output positions, creates the rows and
 * columns, loads text and runs a first update. Column formulas give a processing order; a changed
 * cell marks dependent cells in its row, and ApplyPendingUpdates recomputes them in that order and
 * revalidates. Row, column and grid-line edits change the recognition result, then the table, then
 * reset affected cells, while AlertValueChangedTypes decides which changes reach listeners.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Text.RegularExpressions;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Settings;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Cells;
using PriraTor.Core.Common;
using PriraTor.Core.Data;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Connectors.Commands;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Data;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Toolkits;
using PriraTor.Kfis.LineItems;
using PriraTor.Kfis.Placeholders;
using PriraTor.Kfis.Relationships;
using PriraTor.LineItems;
using PriraTor.LineItems.Placeholders;
using PriraTor.Placeholders;
using PriraTor.Primitives.Extensions;
using PriraTor.Recognition;
using PriraTor.Recognition.Text;
using PriraTor.Recognition.Text.Models;
using PriraTor.Text;
using PriraTor.Text.Formatting;
using FluentResults;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace PriraTor.Core.LineItems
{
    /// <summary>
    /// Each row holds one cell per entry in _columnDetails, in the same order, so every operation
    /// that adds or removes a column changes the cells of every row and the column details together
    /// to keep them aligned.
    /// </summary>
    public class GridProcessingTable : IGridProcessingTable
    {
        /// <summary>
        /// Header text that ColumnOutputHeader gives a column with no output position.
        /// </summary>
        private const string IGNORED_COLUMN = "(ignore)";
        /// <summary>
        /// Row 0 is always the header row, even when the recognised grid had none; data rows start
        /// at index 1, which DataRowIndexes, ApplyActionToDataRows and the data-grid conversions
        /// rely on.
        /// </summary>
        private List<GridProcessingRow> _tableRows;
        /// <summary>
        /// One entry per table column; entries with SourceInputColumn above -1 are input columns
        /// and count towards OcrColumnsCount, entries with -1 are static columns that only feed
        /// output.
        /// </summary>
        private List<GridProcessingColumn> _columnDetails;
        /// <summary>
        /// Table column indexes ordered so a column comes after the columns its formula references;
        /// UpdateCellValues walks each row in this order.
        /// </summary>
        List<int> _processingOrder;

        /// <summary>
        /// Indexed by output position; each value is the table column that supplies that position,
        /// or -1 when nothing does. ApplyOutputColumnsToDetails copies the inverse into each
        /// column's OutputPosition, and UpdateOutputColumnDetails rebuilds this list from those
        /// positions.
        /// </summary>
        internal List<int> OutputColumnIndexes { get; private set; } = new();

        readonly KfiConfiguration _kfi;
        readonly KfiFieldConfiguration _kfiField;
        readonly IGridProfileManager _profileManager;

        readonly IIntegrationEvents _integrationEvents;
        readonly ConnectorActionExecutorFactory _connectorActionExecutorFactory;
        /// <summary>
        /// Base replacer for the grid; per-row replacers are clones of it with a row handler
        /// registered, and Copy gives a copied table a different one.
        /// </summary>
        public PlaceholderReplacer PlaceholderReplacer { get; set; }

        /// <summary>
        /// ThrowWhenCalculationFails makes placeholder replacement throw
        /// PlaceholderCalculationException, which the compute and validation code catches to set
        /// ComputeFailed on the cell.
        /// </summary>
        readonly ReplaceOptions _calculationOptions;

        /// <summary>
        /// Supplies the source type, application context, page numbers and data grid column offset;
        /// Copy points a copied table at a new parent.
        /// </summary>
        GridDocument _parentDocument;
        IFilePageReference? _pageReference;

        /// <summary>
        /// 0 when the recognition result has a header row, -1 when it does not. Because the table
        /// always keeps a header at row 0, without a recognised header table row = OCR row + 1.
        /// </summary>
        int _ocrRowOffset;

        readonly IWrappedWindowReference _windowReference;
        readonly IItemProgressFactory _itemProgressFactory;
        readonly ILogger _logger;

        /// <summary>
        /// Raised through OnCellValueChanged and filtered by AlertValueChangedTypes.
        /// </summary>
        public event CellChangedHandler? CellValueChanged;
        /// <summary>
        /// Raised when OCR confidence or validation changes a cell's error flags.
        /// </summary>
        public event CellChangedHandler? CellStatusChanged;
        public event GridColumnInsertedHandler ColumnInserted;
        public event GridColumnDeletedHandler ColumnDeleted;
        public event GridRowInsertedHandler RowInserted;
        public event GridRowDeletedHandler RowDeleted;
        /// <summary>
        /// Raised at the start of each blank-table build, before the insert events for its columns
        /// and rows.
        /// </summary>
        public event EventHandler? GridCleared;

        /// <summary>
        /// Stores the dependencies, picks the OCR row offset and the default output document, and
        /// then builds the whole grid, so the table is populated when construction returns.
        /// </summary>
        internal GridProcessingTable(GridDocument parent_document, GridInputDocumentConfiguration? input_document, GridRecognitionResults? grid_recognition_results, GridDocument.GridQueryResults? grid_query_results, KfiConfiguration kfi, KfiFieldConfiguration kfi_field,
            IGridProfileManager profile_manager, PlaceholderReplacer placeholder_replacer, IFilePageReference? page_reference, IIntegrationEvents integration_events, ConnectorActionExecutorFactory connector_action_executor_factory,
            IWrappedWindowReference window_reference, IItemProgressFactory item_progress_factory, ILogger logger)
        {
            _pageReference = page_reference;
            _kfi = kfi;
            _kfiField = kfi_field;
            _profileManager = profile_manager ?? throw new ArgumentNullException(nameof(profile_manager));

            _integrationEvents = integration_events;
            _connectorActionExecutorFactory = connector_action_executor_factory;

            PlaceholderReplacer = placeholder_replacer;

            _calculationOptions = new ReplaceOptions() { ThrowWhenCalculationFails = true };

            _parentDocument = parent_document;

            RecognitionResult = grid_recognition_results;
            QueryResults = grid_query_results;

            _windowReference = window_reference;
            _itemProgressFactory = item_progress_factory;
            _logger = logger;

            // A missing recognition result counts as having a header, matching the HasHeader
            // getter.
            if (grid_recognition_results?.HasHeader ?? true)
            {
                _ocrRowOffset = 0;
            }
            else
            {
                _ocrRowOffset = -1; // no header row given
            }

            // Ensure that computed cells refresh correctly
            AlertValueChangedTypes = CellValueSourceTypes.None;

            // Every processing context is allowed until ProcessingLimit is narrowed;
            // ApplyPendingUpdates passes it to RefreshComputedCellValues, where it decides whether
            // slow sources are computed.
            ProcessingLimit = GridProcessingContexts.Any;

            // Data-source grids never get a default output document. The configured prompt output
            // is looked up by Uid first and by name only when no Uid matches.
            if (parent_document.SourceType != GridSourceTypes.DataSource && !kfi_field.GridDefaultPromptOutput.IsEmpty)
            {
                DefaultOutputDocument = _profileManager.OutputDocuments.ContainsUid(kfi_field.GridDefaultPromptOutput.Uid) ?
                    _profileManager.OutputDocuments.ItemByUid(kfi_field.GridDefaultPromptOutput.Uid) :
                    _profileManager.OutputDocuments.ItemByName(kfi_field.GridDefaultPromptOutput.Name);
            }

            // Attach the document and process the input
            InitialiseGrid(input_document);
        }

        /// <summary>
        /// SetDocumentMapping must run first, because BuildGridTable lays out columns from the
        /// InputDocument and OutputDocument it chooses.
        /// </summary>
        internal void InitialiseGrid(GridInputDocumentConfiguration? input_document)
        {
            SetDocumentMapping(input_document);
            BuildGridTable();
        }

        public GridRecognitionResults? RecognitionResult { get; private set; }
        internal GridDocument.GridQueryResults? QueryResults { get; private set; }

        internal GridProcessingContexts ProcessingLimit { get; set; }

        /// <summary>
        /// Spare capacity added when the row and column lists are created, so a few inserted rows
        /// or columns fit without growing the lists.
        /// </summary>
        internal const int GRID_LIST_BUFFER = 5;

        /// <summary>
        /// Built-in input check for integer columns; -42 passes and 4.2 fails.
        /// </summary>
        const string INTEGER_REGEX = @"^-?\d+$";
        /// <summary>
        /// Accepts amounts with exactly two decimal digits and an optional $ or £ sign, in
        /// comma-grouped or dot-grouped style, signed or in parentheses; $1,234.56 and (1.234,56)
        /// match, 1234.5 does not.
        /// </summary>
        const string CURRENCY_REGEX = @"^\(?([$£] *)?\d+(,\d\d\d)*\.\d\d\)$|^\(?([$£] *)?\d+(\.\d\d\d)*,\d\d\)$|^[+-]?([$£] *)?\d+(,\d\d\d)*\.\d\d$|^[+-]?([$£] *)?\d+(\.\d\d\d)*,\d\d$";
        /// <summary>
        /// Accepts an optionally signed number with optional thousands groups and decimals, either
        /// comma-grouped with a decimal point or dot-grouped with a decimal comma; 1,234.5 and
        /// 1.234,5 both match.
        /// </summary>
        const string DECIMAL_REGEX = @"^[+-]?\d+(,\d\d\d)*(\.\d+)?$|^[+-]?\d+(\.\d\d\d)*(,\d+)?$";
        /// <summary>
        /// Accepts compact day-month-year or month-day-year digits such as 31122024, and separated
        /// forms with numeric or English month names and two- or four-digit years, such as 3rd Jan
        /// 2024 or Jan 3, 2024.
        /// </summary>
        const string DATE_REGEX = @"^([12]\d|3[01]|0[1-9])(1[012]|0[1-9])(\d{4}|'?\d{2})$|^(1[012]|0[1-9])([12]\d|3[01]|0[1-9])(\d{4}|'?\d{2})$|^([12]\d|3[01]|0?[1-9]) ?(st|nd|rd|th)?( ?[-/\\\. ] ?)(1[012]|0?[1-9]|Jan[a-z]*|Feb[a-z]*|Mar[a-z]*|Apr[a-z]*|May|June?|July?|Aug[a-z]*|Sep[a-z]*|Oct[a-z]*|Nov[a-z]*|Dec[a-z]*)( ?[-/\\\., ] ?)(\d{4}|'?\d{2})$|^(1[012]|0?[1-9]|Jan[a-z]*|Feb[a-z]*|Mar[a-z]*|Apr[a-z]*|May|June?|July?|Aug[a-z]*|Sep[a-z]*|Oct[a-z]*|Nov[a-z]*|Dec[a-z]*)( ?[-/\\\., ] ?)([12]\d|3[01]|0?[1-9]),? ?(st|nd|rd|th)?( ?[-/\\\. ] ?)(\d{4}|'?\d{2})$";
        /// <summary>
        /// Sets the input document and derives the output document from it, or falls back to
        /// DefaultOutputDocument. Returns true only when either reference changed, which lets
        /// ChangeDocumentMapping skip a rebuild.
        /// </summary>
        private bool SetDocumentMapping(GridInputDocumentConfiguration? input_document)
        {
            var prev_input_document = InputDocument;
            var prev_output_document = OutputDocument;
            InputDocument = input_document;

            if (InputDocument != null)
            {
                if (RecognitionResult != null)
                {
                    // A data-only input document tells the recognition result to ignore its OCR
                    // data.
                    RecognitionResult.IgnoreOcrData = InputDocument.GridType == GridTypes.DataOnly;
                }
                OutputDocument = InputDocument.OutputDocument(_kfiField, _logger);
            }
            else
            {
                OutputDocument = DefaultOutputDocument;
            }

            return InputDocument != prev_input_document || OutputDocument != prev_output_document;
        }

        /// <summary>
        /// Lays out the whole grid from the current mapping: works out which output position each
        /// input column feeds, fills OutputColumnIndexes, creates blank columns and rows, loads
        /// cell text and runs a first update pass. Exceptions are logged and reported as false,
        /// which can leave a partly built grid.
        /// </summary>
        private bool BuildGridTable()
        {
            try
            {
                // input_column_indexes[i] is the output position fed by input column i, or -1 when
                // that column feeds none.
                var input_column_indexes = new List<int>(ResultsColumnCount);

                List<int> unmapped_column_indexes;
                // Output positions that no input column feeds; each becomes a static column placed
                // after the input columns.
                if (OutputDocument != null && InputDocument == null)
                {
                    unmapped_column_indexes = new(OutputDocument.Columns.Count);
                }
                else
                {
                    unmapped_column_indexes = new(0);
                }

                if (InputDocument == null)
                {
                    if (OutputDocument == null)
                    {
                        // With no configuration at all, each result column feeds the output
                        // position with the same index.
                        input_column_indexes = Enumerable.Range(0, ResultsColumnCount).ToList();
                    }
                    else
                    {
                        // Default the output columns for a previously higher quality output profile
                        for (int output_index = 0; output_index < OutputDocument.Columns.Count; output_index++)
                        {
                            // Result columns take the mappable output positions in order until
                            // each result column has one; other positions become static columns.
                            // Example with 2 result columns and 4 output columns where column 1
                            // has AllowMapping false: inputs feed [0, 2] and [1, 3] are left
                            // unmapped.
                            if (OutputDocument.Columns[output_index].AllowMapping && input_column_indexes.Count < ResultsColumnCount)
                            {
                                input_column_indexes.Add(output_index);
                            }
                            else
                            {
                                unmapped_column_indexes.Add(output_index);
                            }
                        }
                        // Result columns beyond the mappable output positions feed nothing.
                        while (input_column_indexes.Count < ResultsColumnCount)
                        {
                            input_column_indexes.Add(-1);
                        }
                    }
                }
                else
                {
                    // With an input document its own column list decides the mapping; its length
                    // can differ from ResultsColumnCount.
                    for (int input_index = 0; input_index < InputDocument.Columns.Count; input_index++)
                    {
                        input_column_indexes.Add(InputDocument.Columns[input_index].OutputColumnIndex);
                    }

                    if (OutputDocument != null)
                    {
                        // Every output position not claimed by an input column becomes a static
                        // column.
                        unmapped_column_indexes = Enumerable.Range(0, OutputDocument.Columns.Count).Except(input_column_indexes).ToList();
                    }
                }

                // Size the set to hold the higher of any input or output index
                int total_column_indexes = 0;
                // The list must reach the largest output position an input column claims and every
                // output document column; inputs [0, 2] with 4 output columns give 4 entries.
                if (input_column_indexes.Count > 0)
                {
                    total_column_indexes = Math.Max(total_column_indexes, input_column_indexes.Max() + 1);
                }
                if (OutputDocument != null)
                {
                    total_column_indexes = Math.Max(total_column_indexes, OutputDocument.Columns.Count);
                }

                // Create the initial output mapping
                OutputColumnIndexes = Enumerable.Repeat(-1, total_column_indexes).ToList();

                // Inverts the mapping: table column i is input column i, so the output position it
                // feeds points back to i; inputs [0, 2] set OutputColumnIndexes[0] = 0 and [2] =
                // 1.
                for (int input_index = 0; input_index < input_column_indexes.Count; input_index++)
                {
                    if (input_column_indexes[input_index] > -1)
                    {
                        OutputColumnIndexes[input_column_indexes[input_index]] = input_index;
                    }
                }

                // The unmapped outputs come after the input columns, wherever they were positioned
                for (int i = 0; i < unmapped_column_indexes.Count; i++)
                {
                    // Static columns sit after all input columns, so unmapped positions [1, 3]
                    // with 2 inputs become table columns 2 and 3, giving OutputColumnIndexes [0,
                    // 2, 1, 3].
                    OutputColumnIndexes[unmapped_column_indexes[i]] = input_column_indexes.Count + i;
                }

                // Generate the final grid
                AlertValueChangedTypes = CellValueSourceTypes.None;

                // Without a recognised header the table gains a blank header row: an offset of -1
                // turns 10 result rows into 11 table rows, while with a header the count stays 10.
                int grid_rows = ResultsRowCount + _ocrRowOffset * -1;
                // The blank grid is made while AlertValueChangedTypes is None, so creating it
                // reports no value changes; the loading steps only run when there are results to
                // load.
                if (GenerateBlankTable(ResultsColumnCount, unmapped_column_indexes.Count, grid_rows) && HasAnyGrid)
                {
                    AlertValueChangedTypes = CellValueSourceTypes.Any;

                    // Every cell starts out needing an update, so the first update pass visits the
                    // whole grid.
                    ApplyActionToGrid(SetCellUpdateFlags);
                    // Copies OutputColumnIndexes into each column's OutputPosition before the
                    // output configuration and its references are read.
                    ApplyOutputColumnsToDetails();
                    ExtractOutputColumnDetails();

                    // Input validation references are resolved after the output configuration,
                    // since ExtractReferencedColumns translates output references through
                    // OutputColumnIndexes.
                    RefreshInputColumnReferences();

                    // OCR grids load recognised text and then apply the ignore patterns that match
                    // against it; data-source grids load query values and skip pattern ignoring.
                    if (!LineItemsUtil.IsDataSource(_parentDocument.SourceType))
                    {
                        RefreshGridOcrText();
                        AutoIgnoreRows();
                    }
                    else
                    {
                        RefreshGridQueryText();
                    }

                    // Output cells with a source but no OCR text are cleared to no value source so
                    // the update pass below can compute them.
                    ApplyActionToGrid(SetComputeCellUpdateWhenEmptyOcr);
                    // Data-source grids also compute rows the user has not included yet;
                    // SubmittingGrid follows the auto-process setting and lets cells compute while
                    // referenced cells are still blank. Afterwards only computed-text changes are
                    // reported.
                    ApplyPendingUpdates(new() { SubmittingGrid = _kfiField.GridAutoProcess, UpdateExcludedRows = LineItemsUtil.IsDataSource(_parentDocument.SourceType) });
                    AlertValueChangedTypes = CellValueSourceTypes.ComputedText;
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Writes the inverse of OutputColumnIndexes into the column details, so each mapped table
        /// column knows its output position; columns not listed keep whatever OutputPosition they
        /// already have.
        /// </summary>
        private bool ApplyOutputColumnsToDetails()
        {
            for (int i = 0; i < OutputColumnIndexes.Count; i++)
            {
                if (OutputColumnIndexes[i] > -1)
                {
                    _columnDetails[OutputColumnIndexes[i]].OutputPosition = i;
                }
            }

            return true;
        }

        // Spans all rows of the column
        private bool ClearColumnReferences()
        {
            for (int i = 0; i < _columnDetails.Count; i++)
            {
                _columnDetails[i].Clear();
            }
            return true;
        }

        /// <summary>
        /// Copies one output column's configuration onto a table column: the text chosen by
        /// AlternateSource gives ReferencedColumns, list and browse sources set SearchType, and the
        /// validation text or query gives OutputValidationColumns. A null output column leaves the
        /// column mappable with no formula references.
        /// </summary>
        private void ApplyOutputColumn(GridProcessingColumn table_column, GridOutputColumnConfiguration? output_column)
        {
            table_column.OutputColumn = output_column;
            if (output_column != null)
            {
                table_column.AllowMapping = output_column.AllowMapping;

                string text = string.Empty;

                // This text is only used to find column references; ComputeCellValue reads the
                // configuration again when it computes a value.
                switch (output_column.AlternateSource)
                {
                    case CellValueSources.Static:
                        text = output_column.StaticValue ?? string.Empty;
                        break;

                    case CellValueSources.SqlQuery:
                    case CellValueSources.SqlQueryWithList:
                    case CellValueSources.SqlQueryManual:
                        text = output_column.SqlQuery ?? string.Empty;
                        break;

                    case CellValueSources.Browse:
                    case CellValueSources.BrowseWithList:
                        // Browse sources take their text from the integration's combined browse
                        // settings, so their column references come from there.
                        text = IntegrationsUtil.GetOutputColumnCombinedBrowseSettings(_parentDocument.AppContext, _parentDocument.AppContext.Integrations, _integrationEvents, _kfi, _kfiField, output_column, PlaceholderReplacer, _windowReference, _itemProgressFactory, _logger);
                        break;

                    case CellValueSources.None:
                        break;

                    default:
                        _logger.LogWarning($"ApplyOutputColumn - Unhandled column source {output_column.AlternateSource}");
                        break;
                }

                // Only list and browse sources set SearchType here. SqlQueryManual is treated as
                // browse, which makes UpdateComputedCellValue give it only its default value
                // instead of running the query.
                switch (output_column.AlternateSource)
                {
                    case CellValueSources.SqlQueryWithList:
                        table_column.SearchType = CellSearchType.List;
                        break;

                    case CellValueSources.SqlQueryManual:
                        table_column.SearchType = CellSearchType.Browse;
                        break;

                    case CellValueSources.Browse:
                    case CellValueSources.BrowseWithList:
                        table_column.SearchType = IntegrationsUtil.OutputColumnIntegrationSearchType(_parentDocument.AppContext, _parentDocument.AppContext.Integrations, _integrationEvents, _kfi, _kfiField, output_column, PlaceholderReplacer, _windowReference, _itemProgressFactory, _logger);
                        break;
                }

                table_column.ReferencedColumns = ExtractReferencedColumns(text);

                string validation = string.Empty;
                // Pattern validation names columns through its text; every other type except
                // NoValidation names them through its query.
                switch (output_column.ValueValidationType)
                {
                    case ColumnValidationTypes.Pattern:
                        validation = output_column.ValueValidationText ?? string.Empty;
                        break;

                    case ColumnValidationTypes.NoValidation:
                        break;

                    default:
                        validation = output_column.ValueValidationQuery ?? string.Empty;
                        break;
                };

                table_column.OutputValidationColumns = ExtractReferencedColumns(validation);
            }
            else
            {
                // A column with no output configuration stays free to be mapped and references
                // nothing; its OutputValidationColumns is left as it was.
                table_column.AllowMapping = true;
                table_column.ReferencedColumns = new(0);
            }
        }

        /// <summary>
        /// Returns the sorted, distinct table columns named by placeholders in text. Input-column
        /// references are used as table indexes directly, while output-column references go through
        /// OutputColumnIndexes and are dropped when out of range or unmapped. Example: input refs
        /// {2} and output refs {0, 5} with OutputColumnIndexes [3, -1] give [2, 3].
        /// </summary>
        private List<int> ExtractReferencedColumns(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                var output_refs = KfiPlaceholders.ExtractGridOutputColumnReferences(text).Distinct().ToList();

                var column_refs = KfiPlaceholders.ExtractGridInputColumnReferences(text).Distinct()
                    .Concat(
                        output_refs.Where(column => column < OutputColumnIndexes.Count)
                            .Select(column => OutputColumnIndexes[column]).Where(column => column > -1)
                    )
                    .Distinct()
                    .ToList();

                column_refs.Sort();

                return column_refs;
            }
            else
            {
                return new List<int>(0);
            }
        }

        /// <summary>
        /// Calls Clear on every column detail, applies the output configuration for each mapped
        /// output position that exists in the output document, and then rebuilds the processing
        /// order and reverse references.
        /// </summary>
        private bool ExtractOutputColumnDetails()
        {
            ClearColumnReferences();

            if (OutputDocument != null)
            {
                for (int output_column = 0; output_column < OutputColumnIndexes.Count; output_column++)
                {
                    if (OutputColumnIndexes[output_column] > -1 && output_column < OutputDocument.Columns.Count)
                    {
                        ApplyOutputColumn(_columnDetails[OutputColumnIndexes[output_column]], OutputDocument.Columns[output_column]);
                    }
                }
            }

            return ExtractProcessingTrees();
        }

        /// <summary>
        /// Treats each column's ReferencedColumns as a dependency graph to compute _processingOrder
        /// and, per column, the processing tree that OnCellValueChanged marks for update. It also
        /// fills the reverse lists ReferencedBy and ReferencedByOutputValidation, skipping
        /// self-references; these lists only grow here, so callers clear them beforehand.
        /// </summary>
        private bool ExtractProcessingTrees()
        {
            var adjacency_list = _columnDetails.Select(column => column.ReferencedColumns).ToList();
            _processingOrder = ProcessingOrderEvaluator.DetermineItemProcessingOrder(adjacency_list);
            var processing_tree = ProcessingOrderEvaluator.DetermineItemProcessingTree(adjacency_list, _processingOrder);

            for (int i = 0; i < _columnDetails.Count; i++)
            {
                var column_details = _columnDetails[i];

                column_details.ProcessingTree = processing_tree[i];

                foreach (int column in column_details.ReferencedColumns)
                {
                    if (column != i)
                    {
                        _columnDetails[column].ReferencedBy.Add(i);
                    }
                }

                foreach (int column in column_details.OutputValidationColumns)
                {
                    if (column != i)
                    {
                        _columnDetails[column].ReferencedByOutputValidation.Add(i);
                    }
                }
                
                // Cache a copy of the column to enable validation using the column configuration
                if (column_details.IsInput && InputDocument != null && column_details.SourceInputColumn < InputDocument.Columns.Count)
                {
                    // The input configuration is cached so ValidateCell can use its format's
                    // validation regex; columns beyond the input document keep their previous
                    // value.
                    column_details.InputColumn = InputDocument.Columns[column_details.SourceInputColumn];
                }
            }

            return true;
        }

        /// <summary>
        /// Rebuilds input validation links in two passes: first each column's
        /// InputValidationColumns from its validation text, clearing every reverse list, then the
        /// reverse ReferencedByInputValidation lists. Unlike the other reverse lists, a column that
        /// references itself is listed here too, so a change to it flags it for validation.
        /// </summary>
        private void RefreshInputColumnReferences()
        {
            for (int i = 0; i < _columnDetails.Count; i++)
            {
                var column_details = _columnDetails[i];

                column_details.ReferencedByInputValidation.Clear();

                if (column_details.InputValueValidationEnabled)
                {
                    column_details.InputValidationColumns = ExtractReferencedColumns(column_details.InputValueValidation);
                }
                else
                {
                    column_details.InputValidationColumns.Clear();
                }
            }

            for (int i = 0; i < _columnDetails.Count; i++)
            {
                foreach (int column in _columnDetails[i].InputValidationColumns)
                {
                    _columnDetails[column].ReferencedByInputValidation.Add(i);
                }
            }
        }

        /// <summary>
        /// Used after columns move: rebuilds OutputColumnIndexes from each column's OutputPosition,
        /// sized to the largest position plus one, clears the reverse lists, reapplies the output
        /// configuration per column and recomputes the processing order. Positions [0, -1, 2] for
        /// table columns 0 to 2 give OutputColumnIndexes [0, -1, 2].
        /// </summary>
        private bool UpdateOutputColumnDetails()
        {
            int new_size = _columnDetails.Max(column => column.OutputPosition) + 1;
            var output_indexes = Enumerable.Repeat(-1, new_size).ToList();

            for (int i = 0; i < _columnDetails.Count; i++)
            {
                int output_position = _columnDetails[i].OutputPosition;
                if (output_position > -1)
                {
                    output_indexes[output_position] = i;
                }

                _columnDetails[i].ReferencedBy.Clear();
                _columnDetails[i].ReferencedByOutputValidation.Clear();
            }

            OutputColumnIndexes = output_indexes;

            for (int i = 0; i < _columnDetails.Count; i++)
            {
                int output_position = _columnDetails[i].OutputPosition;

                GridOutputColumnConfiguration? column = null;
                // Columns with no position, or one past the end of the output document, get a null
                // configuration.
                if (output_position > -1 && OutputDocument != null && output_position < OutputDocument.Columns.Count)
                {
                    column = OutputDocument.Columns[output_position];
                }

                ApplyOutputColumn(_columnDetails[i], column);
            }

            return ExtractProcessingTrees();
        }

        /// <summary>
        /// Recomputes automatic ignores on data rows: earlier Auto marks are lifted, then a row is
        /// marked Auto when the document pattern matches its joined OCR text or an input column's
        /// pattern matches that column's cell. Manually ignored rows are never changed, and
        /// patterns match case-insensitively anywhere in the text.
        /// </summary>
        private bool AutoIgnoreRows()
        {
            foreach (var row in _tableRows.Skip(1).Where(r => r.Ignore == IgnoredStates.Auto))
            {
                row.Ignore = IgnoredStates.None;
            }

            // With no input document there are no patterns, so every automatic ignore stays
            // lifted.
            if (InputDocument == null)
            {
                return true;
            }

            if (!string.IsNullOrEmpty(InputDocument.IgnoreRowPattern))
            {
                var ignore_pattern = new Regex(InputDocument.IgnoreRowPattern, RegexOptions.IgnoreCase);
                // Rows already marked by an earlier pattern fail the Ignore check and are skipped.
                foreach (var row_index in Enumerable.Range(1, RowCount - 1).Where(i => _tableRows[i].Ignore == IgnoredStates.None && ignore_pattern.IsMatch(RowOcrText(i))))
                {
                    _tableRows[row_index].Ignore = IgnoredStates.Auto;
                }
            }

            for (int column_index = 0; column_index < InputDocument.Columns.Count; column_index++)
            {
                if (!string.IsNullOrEmpty(InputDocument.Columns[column_index].IgnoreRowPattern))
                {
                    // The input document's column index is used as the table column, since input
                    // columns come first in the table.
                    var ignore_pattern = new Regex(InputDocument.Columns[column_index].IgnoreRowPattern, RegexOptions.IgnoreCase);
                    foreach (var row_index in Enumerable.Range(1, RowCount - 1).Where(i => _tableRows[i].Ignore == IgnoredStates.None && ignore_pattern.IsMatch(_tableRows[i].Cells[column_index].Text ?? string.Empty)))
                    {
                        _tableRows[row_index].Ignore = IgnoredStates.Auto;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Joins the input-column cells of a row with single spaces, empty cells included, so
        /// Widget, an empty cell and 4 give Widget, two spaces, then 4.
        /// </summary>
        private string RowOcrText(int row_index)
        {
            return string.Join(" ", _tableRows[row_index].Cells.Take(OcrColumnsCount).Select(c => (c.Text ?? string.Empty)));
        }

        /// <summary>
        /// Reloads OCR text into the result columns for every recognised row; the row range is
        /// converted from OCR rows, so without a recognised header it starts at table row 1 and
        /// leaves the blank header alone.
        /// </summary>
        private bool RefreshGridOcrText()
        {
            return ApplyActionToRange(
                new(0),
                new(ResultsColumnCount - 1),
                ConvertOcrToTableRow(new(0)),
                ConvertOcrToTableRow(new(ResultsRowCount - 1)),
                RefreshCellOcrText
            );
        }

        /// <summary>
        /// Same range as RefreshGridOcrText, filled from the query results instead.
        /// </summary>
        private bool RefreshGridQueryText()
        {
            return ApplyActionToRange(
                new(0),
                new(ResultsColumnCount - 1),
                ConvertOcrToTableRow(new(0)),
                ConvertOcrToTableRow(new(ResultsRowCount - 1)),
                RefreshCellQueryText
            );
        }

        /// <summary>
        /// Reloads one column from the recognition result: errors are reset to NeedsValidating, OCR
        /// text is reloaded while every value change is reported, then reporting is narrowed to
        /// computed text before the update pass.
        /// </summary>
        public bool RefreshColumnOcrText(TableColumnIndex column_index)
        {
            try
            {
                // Ensure that computed cells refresh correctly
                AlertValueChangedTypes = CellValueSourceTypes.Any;

                ApplyActionToColumn(column_index, ClearCellErrors);
                ApplyActionToColumn(column_index, RefreshCellOcrText);

                AlertValueChangedTypes = CellValueSourceTypes.ComputedText;

                return ApplyPendingUpdates();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        // Ignores row status, only validations use the flags
        public bool RefreshColumnValidation(TableColumnIndex column_index)
        {
            try
            {
                // The input validation text may have changed, so its column references are rebuilt
                // before the column's cells are flagged for validation.
                RefreshInputColumnReferences();

                ApplyActionToColumn(column_index, ResetValidation);
                return ApplyPendingUpdates();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Loads the query value for a table cell by converting the table position to the result
        /// position; a null value becomes empty text. Any failure is logged and returns false,
        /// which stops the surrounding ApplyActionToRange.
        /// </summary>
        private bool RefreshCellQueryText(TableCellPosition position)
        {
            try
            {
                Cell(position).ComputedText = QueryResults[ConvertTableToOcrPosition(position)] ?? string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Copies the cleaned OCR text and area into the cell. Confidence is kept only while the
        /// cell's value still comes from OCR, and the LowOcrConfidence flag follows
        /// ConfidenceIsBelowThreshold. Flags are changed on a copy and written back, with a status
        /// event, only for data rows and only when they differ, so the header never gets error
        /// flags.
        /// </summary>
        private bool RefreshCellOcrText(TableCellPosition position)
        {
            try
            {
                var cell = Cell(position);

                var ocr = RecognitionResult[ConvertTableToOcrPosition(position)];
                cell.OcrText = CleanOcrText(ocr.Text, position);
                cell.OcrArea = ocr.Dimensions;
                var prev_errors = cell.Errors;
                cell.OcrConfidence = cell.ValueSource != CellValueSourceTypes.OcrText ? null : RecognitionResult.CellMinConfidence(ocr);
                if (RecognitionResult.ConfidenceIsBelowThreshold(cell.OcrConfidence))
                {
                    prev_errors |= CellValidationErrors.LowOcrConfidence;
                }
                else
                {
                    prev_errors &= ~CellValidationErrors.LowOcrConfidence;
                }

                if (cell.Errors != prev_errors && position.RowIndex.Value > 0)
                {
                    cell.Errors = prev_errors;
                    OnCellStatusChanged(this, new(position));
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Used after rows or columns are split or merged: replaces the cell value with the new OCR
        /// text unless the user entered the value or the cleaned OCR text equals the current one,
        /// in which case the value is kept and a value change is reported for the position. Unlike
        /// RefreshCellOcrText it updates the confidence flag and raises a status change on header
        /// cells too.
        /// </summary>
        private bool ForcedRefreshCellOcrText(TableCellPosition position)
        {
            try
            {
                var cell = Cell(position);
                var ocr = RecognitionResult[ConvertTableToOcrPosition(position)];
                var ocr_text = ocr.Text;

                // Cleaning only applies when the current value came from OCR; other cells are
                // compared with, and overwritten by, the raw text.
                if (cell.ValueSource == CellValueSourceTypes.OcrText)
                {
                    ocr_text = CleanOcrText(ocr_text, position);
                }

                bool same_ocr_value = cell.ValueSource == CellValueSourceTypes.OcrText && cell.Text == ocr_text;

                if (cell.ValueSource == CellValueSourceTypes.UserEntered || same_ocr_value)
                {
                    // Inserting a row/column is a special case where we preserve the OCR result
                    OnCellValueChanged(this, new(position));
                }
                else
                {
                    cell.OverrideExistingValue(ocr_text, CellValueSourceTypes.OcrText);
                }

                cell.OcrConfidence = cell.ValueSource != CellValueSourceTypes.OcrText ? null : RecognitionResult.CellMinConfidence(ocr);
                if (RecognitionResult.ConfidenceIsBelowThreshold(cell.OcrConfidence))
                {
                    cell.Errors |= CellValidationErrors.LowOcrConfidence;
                }
                else
                {
                    cell.Errors &= ~CellValidationErrors.LowOcrConfidence;
                }

                OnCellStatusChanged(this, new(position));
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies the column's OCR replacement list followed by its input replacement list to
        /// data-row text; header text is returned as recognised. RegexUtil.ReplacePairs is only
        /// called when the combined list has two or more entries, and a null text reaches it as
        /// empty.
        /// </summary>
        private string CleanOcrText(string ocr_text, TableCellPosition position)
        {
            if (position.RowIndex.Value == 0) // Ignore header
            {
                return ocr_text;
            }

            List<string> cleanup_regexes = _columnDetails[position.ColumnIndex.Value].OcrReplaceRegex.ToList();
            cleanup_regexes.AddRange(_columnDetails[position.ColumnIndex.Value].InputReplaceRegexes);

            if (cleanup_regexes.Count() < 2)
            {
                return ocr_text;
            }

            return RegexUtil.ReplacePairs(ocr_text ?? string.Empty, cleanup_regexes, RegexOptions.IgnoreCase, _logger);
        }

        /// <summary>
        /// Blanks the OCR text of an OCR-sourced header cell when the recognised header becomes a
        /// data row.
        /// </summary>
        private bool ClearOcrHeader(TableCellPosition position)
        {
            try
            {
                var cell = Cell(position);
                if (cell.ValueSource == CellValueSourceTypes.OcrText)
                {
                    cell.OcrText = string.Empty;
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Every bulk cell operation has this shape; returning false stops the walk early.
        /// </summary>
        private delegate bool CellAction(TableCellPosition position);

        /// <summary>
        /// Covers every column and every row from the table row of OCR row 0, so without a
        /// recognised header the blank header row is skipped.
        /// </summary>
        private bool ApplyActionToGrid(CellAction action)
        {
            return ApplyActionToRange(new(0), new(ColumnCount - 1), ConvertOcrToTableRow(new(0)), new(RowCount - 1), action);
        }

        /// <summary>
        /// Covers every data row from row 1, including ignored and excluded rows.
        /// </summary>
        private bool ApplyActionToDataRows(CellAction action)
        {
            return ApplyActionToRange(new(0), new(ColumnCount - 1), new(1), new(RowCount - 1), action);
        }

        private bool ApplyActionToRow(TableRowIndex row_index, CellAction action)
        {
            return ApplyActionToRange(new(0), new(ColumnCount - 1), row_index, row_index, action);
        }

        /// <summary>
        /// Uses the same starting row as ApplyActionToGrid, so the blank header is skipped when
        /// there is no recognised header.
        /// </summary>
        private bool ApplyActionToColumn(TableColumnIndex column_index, CellAction action)
        {
            return ApplyActionToRange(column_index, column_index, ConvertOcrToTableRow(new(0)), new(RowCount - 1), action);
        }

        /// <summary>
        /// Walks rows in order and each row left to right, both ends inclusive; returns false at
        /// the first action that fails, leaving later cells untouched, and true for an empty range.
        /// </summary>
        private bool ApplyActionToRange(TableColumnIndex start_column, TableColumnIndex end_column, TableRowIndex start_row, TableRowIndex end_row, CellAction action)
        {
            for (int row = start_row.Value; row <= end_row.Value; row++)
            {
                for (int column = start_column.Value; column <= end_column.Value; column++)
                {
                    if (!action(new(new(column), new(row))))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public List<TableCellPosition> GetRowCellPositions(TableRowIndex row_index)
        {
            return Enumerable.Range(0, ColumnCount).Select(i => new TableCellPosition(new TableColumnIndex(i), row_index)).ToList();
        }

        /// <summary>
        /// MemberNotNullWhen lets callers use RecognitionResult without a null check once this
        /// returns true, as PrepareForDisplay does.
        /// </summary>
        [MemberNotNullWhen(true, nameof(RecognitionResult))]
        public bool FoundOcrGrid => RecognitionResult != null && OcrColumnsCount > 0;

        /// <summary>
        /// A data grid exists only when query results are present and valid.
        /// </summary>
        public bool HasDataGrid => QueryResults?.IsValid ?? false;

        public bool HasAnyGrid => FoundOcrGrid || HasDataGrid;

        /// <summary>
        /// Counted from the column details rather than the results, so it follows inserted and
        /// deleted input columns.
        /// </summary>
        public int OcrColumnsCount => _columnDetails.Count(column => column.SourceInputColumn > -1);

        /// <summary>
        /// Column count of whichever results feed the grid, query results for data sources and
        /// recognition results otherwise, or 0 when they are missing.
        /// </summary>
        private int ResultsColumnCount => !LineItemsUtil.IsDataSource(_parentDocument.SourceType) ? RecognitionResult?.ColumnCount ?? 0 : QueryResults?.ColumnCount ?? 0;

        private int ResultsRowCount => !LineItemsUtil.IsDataSource(_parentDocument.SourceType) ? RecognitionResult?.RowCount ?? 0 : QueryResults?.RowCount ?? 0;

        private int OutputOnlyColumnsCount => _columnDetails.Count(column => column.SourceInputColumn == -1);

        /// <summary>
        /// Mask of value sources whose changes are reported through CellValueChanged; None also
        /// stops dependent cells being marked. Callers set it around each step: None while
        /// restructuring, Any while reloading values, ComputedText for normal processing.
        /// </summary>
        internal CellValueSourceTypes AlertValueChangedTypes { get; set; }
        /// <summary>
        /// Handler wired into every cell. For a cell sender it finds the cell's position by linear
        /// search, marks each column in that column's processing tree within the same row as
        /// needing an update unless it holds OCR text, flags input and output validators in the
        /// row, and forwards the event only when the cell's value source is in
        /// AlertValueChangedTypes. Nothing happens at all while the mask is None or
        /// CellValueChanged has no subscriber.
        /// </summary>
        private void OnCellValueChanged(object? sender, CellChangedEventArgs e)
        {
            if (AlertValueChangedTypes != CellValueSourceTypes.None && CellValueChanged != null)
            {
                if (sender is GridProcessingCell cell)
                {
                    // Mark any trees of this item as being out of date
                    var position = GetPositionOfCell(cell);
                    e.Position = position;

                    foreach (var row_column in _columnDetails[position.ColumnIndex.Value].ProcessingTree)
                    {
                        if (!_tableRows[position.RowIndex.Value].Cells[row_column].HasOcrText)
                        {
                            _tableRows[position.RowIndex.Value].Cells[row_column].NeedsUpdating = true;
                        }
                    }

                    // Update the validation status used for validating inputs to column formulas
                    foreach (int validating_column in _columnDetails[position.ColumnIndex.Value].ReferencedByInputValidation)
                    {
                        _tableRows[position.RowIndex.Value].Cells[validating_column].SetNeedsValidating();
                    }

                    foreach (int validating_column in _columnDetails[position.ColumnIndex.Value].ReferencedByOutputValidation)
                    {
                        _tableRows[position.RowIndex.Value].Cells[validating_column].SetNeedsValidating();
                    }

                    // A cell with no value source is never forwarded, even when the mask is Any.
                    if (cell.ValueSource != CellValueSourceTypes.None && AlertValueChangedTypes.HasFlag(cell.ValueSource))
                    {
                        CellValueChanged(this, e);
                    }
                }
                else
                {
                    // Senders that are not cells, such as the table itself, are forwarded without
                    // marking any dependents.
                    CellValueChanged(this, e);
                }
            }
        }

        private void OnCellStatusChanged(object? sender, CellChangedEventArgs e)
        {
            CellStatusChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Searches every row, header included, for the cell object, so the cost grows with the
        /// grid; a cell that is not found yields a default position.
        /// </summary>
        private TableCellPosition GetPositionOfCell(GridProcessingCell cell)
        {
            foreach (TableRowIndex row_index in AllRowIndexes())
            {
                int i = _tableRows[row_index.Value].Cells.IndexOf(cell);
                if (i > -1)
                {
                    return new(new(i), row_index);
                }
            }

            return new();
        }

        /// <summary>
        /// Replaces both lists: input columns with sources 0 to ocr_columns - 1, then static
        /// columns with source -1, then grid_rows rows where row 0 is the header. Listeners get
        /// GridCleared first and then one insert event per column and per row, in table order.
        /// </summary>
        private bool GenerateBlankTable(int ocr_columns, int static_columns, int grid_rows)
        {
            OnGridCleared();

            _columnDetails = new(ocr_columns + static_columns + GRID_LIST_BUFFER);
            for (int i = 0; i < ocr_columns; i++)
            {
                _columnDetails.Add(new(i, _kfiField, _parentDocument.SourceType));
                OnColumnInserted(new(i));
            }
            for (int i = 0; i < static_columns; i++)
            {
                _columnDetails.Add(new(-1, _kfiField, _parentDocument.SourceType));
                OnColumnInserted(new(ocr_columns + i));
            }

            _tableRows = new(grid_rows + GRID_LIST_BUFFER);

            // Data-source rows start excluded when an interactive user is asked which rows to
            // include; in every other case rows start included.
            bool exclude_data_rows = LineItemsUtil.IsDataSource(_parentDocument.SourceType) && !_parentDocument.IsHeadless && _kfiField.GridDataRowsInclusionMode == GridDataInclusionModes.Ask;
            for (int i = 0; i < grid_rows; i++)
            {
                _tableRows.Add(new(ocr_columns, static_columns, i == 0, OnCellValueChanged)
                {
                    Include = !exclude_data_rows
                });

                OnRowInserted(new(i));
            }

            return true;
        }

        /// <summary>
        /// Sizes the new row from the current input and static column counts so it lines up with
        /// the column details; only index 0 is created as a header.
        /// </summary>
        private GridProcessingRow GenerateBlankRow(TableRowIndex target_row_index)
        {
            return new(OcrColumnsCount, OutputOnlyColumnsCount, target_row_index.Value == 0, OnCellValueChanged);
        }

        /// <summary>
        /// Returns null when the table is not built or the row or column lies past the end; callers
        /// that apply ! then throw, and their catch blocks log the exception and return false.
        /// </summary>
        public GridProcessingCell? Cell(TableCellPosition position)
        {
            if (_tableRows == null || (position.RowIndex.Value >= _tableRows.Count) || _tableRows[position.RowIndex.Value] == null ||
                            (position.ColumnIndex.Value >= _tableRows[position.RowIndex.Value].Cells.Count))
            {
                return null;
            }
            return _tableRows[position.RowIndex.Value].Cells[position.ColumnIndex.Value];
        }

        public int RowCount { get { return _tableRows.Count; } }
        public int ColumnCount { get { return _columnDetails.Count; } }
        internal int OutputColumnCount { get { return OutputColumnIndexes.Count; } }

        /// <summary>
        /// Counts the rows OutputValues would emit: not the header, included and not ignored.
        /// </summary>
        internal int DataRowCount => _tableRows.Count(row => !row.IsHeader && row.Include && row.Ignore == IgnoredStates.None);

        /// <summary>
        /// Builds one header per output position from the header row's output values, overwritten
        /// by each output document column name. Positions beyond the output document keep
        /// header-row text; with no rows the names come straight from the output document, and with
        /// no output positions the list is empty.
        /// </summary>
        internal List<string> OutputColumnHeaders()
        {
            if (OutputColumnCount > 0)
            {
                if (_tableRows.Count > 0)
                {
                    // Output columns are stored in the first header row
                    var header_row = RowOutputValues(new TableRowIndex(0));
                    if (OutputDocument != null)
                    {
                        for (int col = 0; col < OutputDocument.Columns.Count; col++)
                        {
                            header_row[col] = OutputDocument.Columns[col].Name ?? string.Empty;
                        }
                    }

                    return header_row;
                }
                else if (OutputDocument != null)
                {
                    return OutputDocument.Columns.Select(column => column.Name ?? string.Empty).ToList();
                }
            }
            return new();
        }

        /// <summary>
        /// One list per row that will be output, in table order, each laid out by output position
        /// as RowOutputValues returns it.
        /// </summary>
        internal List<List<string>> OutputValues()
        {
            return Enumerable.Range(0, RowCount)
                .Where(i => !_tableRows[i].IsHeader && _tableRows[i].Include && _tableRows[i].Ignore == IgnoredStates.None)
                .Select(i => RowOutputValues(new TableRowIndex(i)))
                .ToList();
        }

        /// <summary>
        /// Returns exactly one string per output position: the mapped cell's OutputText after the
        /// column's output replacements, or an empty string for positions no table column feeds.
        /// </summary>
        internal List<string> RowOutputValues(TableRowIndex row_index)
        {
            List<string> row_output = new(OutputColumnCount);

            foreach (var ocr_column in OutputColumnIndexes)
            {
                string output_text;
                if (ocr_column > -1)
                {
                    output_text = Cell(new TableCellPosition(new TableColumnIndex(ocr_column), row_index))!.OutputText ?? string.Empty;

                    var output_replacements = _columnDetails[ocr_column].OutputReplaceRegexes.ToList();
                    // As with OCR cleaning, replacements run only when the list has at least two
                    // entries.
                    if (output_replacements.Count > 1)
                    {
                        output_text = RegexUtil.ReplacePairs(output_text, output_replacements, RegexOptions.IgnoreCase, _logger);
                    }
                }
                else
                {
                    output_text = string.Empty;
                }

                row_output.Add(output_text);
            }

            return row_output;
        }

        /// <summary>
        /// Lazily yields rows that will be output; RowIndex is the table index, counted over
        /// skipped rows too, so the header is never emitted and the first data row is index 1.
        /// PageNumber is always 1.
        /// </summary>
        internal IEnumerable<GridOutputRowInfo> OutputRowInfos()
        {
            var row_index = 0;
            foreach (var row in _tableRows)
            {
                if (!row.IsHeader && row.Include && row.Ignore == IgnoredStates.None)
                {
                    var table_row_index = new TableRowIndex(row_index);
                    var cells = RowOutputCellInfos(table_row_index);
                    yield return new GridOutputRowInfo { RowIndex = table_row_index, Row = row, PageNumber = 1, Cells = cells.ToArray() };
                }

                row_index++;
            }
        }

        /// <summary>
        /// Unlike RowOutputValues, unmapped output positions are skipped rather than emitted empty,
        /// so the cell array can be shorter than the number of output positions.
        /// </summary>
        internal IEnumerable<GridOutputCellInfo> RowOutputCellInfos(TableRowIndex row_index)
        {
            foreach (var ocr_column in OutputColumnIndexes)
            {
                if (ocr_column > -1)
                {
                    var column = _columnDetails[ocr_column];

                    var column_index = new TableColumnIndex(ocr_column);

                    var cell = Cell(new TableCellPosition(column_index, row_index))!;

                    var output_text = cell.OutputText ?? string.Empty;
                    var output_replacements = column.OutputReplaceRegexes.ToList();
                    if (output_replacements.Count > 1)
                    {
                        output_text = RegexUtil.ReplacePairs(output_text, output_replacements, RegexOptions.IgnoreCase, _logger);
                    }

                    yield return new GridOutputCellInfo
                    {
                        ColumnIndex = column_index,
                        Column = column,
                        Cell = cell,
                        OutputValue = output_text,
                        RecognitionConfidence = cell.OcrConfidence == null ? null : (decimal?)cell.OcrConfidence,
                    };
                }
            }
        }

        /// <summary>
        /// Lists cells in output rows whose error bits overlap error_flags, row by row then column
        /// by column; None returns an empty list without scanning.
        /// </summary>
        public List<TableCellPosition> CellsWithErrors(CellValidationErrors error_flags = CellValidationErrors.AllErrors)
        {
            var cell_positions = new List<TableCellPosition>(RowCount * ColumnCount);
            if (error_flags == CellValidationErrors.None)
            {
                return cell_positions;
            }

            foreach (var row_index in DataRowIndexes())
            {
                if (RowWillBeOutput(row_index))
                {
                    for (int i = 0; i < ColumnCount; i++)
                    {
                        if ((_tableRows[row_index.Value].Cells[i].Errors & error_flags) != 0)
                        {
                            cell_positions.Add(new(new(i), row_index));
                        }
                    }
                }
            }

            return cell_positions;
        }
        /// <summary>
        /// Checks input columns required for output whose output column explicitly does not ignore
        /// confidence in the current mode, server when headless and desktop otherwise; columns with
        /// no output column give null and are skipped. Every data row is scanned, excluded and
        /// ignored ones included, and the first low-confidence cell returns true.
        /// </summary>
        internal bool HasLowConfidenceOcr(bool is_headless)
        {
            foreach (int col in ColumnsRequiredForOutput())
            {
                var ignore_confidence = is_headless ? _columnDetails[col].OutputColumn?.IgnoresConfidenceOnServer : _columnDetails[col].OutputColumn?.IgnoresConfidenceOnDesktop;
                if (ignore_confidence == false)
                {
                    foreach (var row_index in DataRowIndexes())
                    {
                        if (_tableRows[row_index.Value].Cells[col].Errors.HasFlag(CellValidationErrors.LowOcrConfidence))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Table indexes of input columns flagged RequiredForOutput, in table order.
        /// </summary>
        public List<int> ColumnsRequiredForOutput()
        {
            var required_column_indexes = new List<int>(_columnDetails.Count);
            for (int i = 0; i < _columnDetails.Count; i++)
            {
                if (_columnDetails[i].IsInput && _columnDetails[i].RequiredForOutput)
                {
                    required_column_indexes.Add(i);
                }
            }
            return required_column_indexes;
        }

        /// <summary>
        /// The grid counts as valid when CellsWithErrors finds no flagged cell in any output row.
        /// </summary>
        internal bool IsValid()
        {
            return CellsWithErrors(CellValidationErrors.AllErrors).Count == 0;
        }

        /// <summary>
        /// Stores user text in one cell and runs a full update pass; a missing cell or any
        /// exception is logged and returns false.
        /// </summary>
        public bool UserCellText(TableCellPosition position, string user_text)
        {
            try
            {
                Cell(position)!.UserText = user_text;
                return ApplyPendingUpdates();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Writes the cell's current text as user text into the same column of each non-ignored
        /// data row; with only_blank_cells, rows whose cell already has text are left alone.
        /// Reporting is widened to Any during the copy so each change reaches listeners, then
        /// narrowed before the update pass.
        /// </summary>
        public bool ApplyCellValueToColumn(TableCellPosition position, bool only_blank_cells)
        {
            try
            {
                string value = Cell(position)!.Text ?? string.Empty;
                AlertValueChangedTypes = CellValueSourceTypes.Any;

                // Don't change the cell that already has focus
                foreach (TableRowIndex i in DataRowIndexes())
                {
                    if (!RowIgnored(i) && !(only_blank_cells && !string.IsNullOrEmpty(Cell(new(position.ColumnIndex, i))!.Text)))
                    {
                        Cell(new(position.ColumnIndex, i))!.UserText = value;
                    }
                }

                AlertValueChangedTypes = CellValueSourceTypes.ComputedText;
                return ApplyPendingUpdates();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        // Force an update on the next apply
        private bool ResetValidation(TableCellPosition position)
        {
            _tableRows[position.RowIndex.Value].Cells[position.ColumnIndex.Value].Errors |= CellValidationErrors.NeedsValidating;
            return true;
        }

        // Force an update on the next apply
        private bool ResetComputedValue(TableCellPosition position)
        {
            var cell = _tableRows[position.RowIndex.Value].Cells[position.ColumnIndex.Value];
            // Only output columns are reset, and only cells whose value is computed or absent, or
            // whose OCR text is empty while the column has a source to compute from; user-entered
            // and real OCR values survive.
            if (_columnDetails[position.ColumnIndex.Value].IsOutput &&
                (
                 cell.ValueSource == CellValueSourceTypes.ComputedText || cell.ValueSource == CellValueSourceTypes.None
                 ||
                 (cell.HasEmptyOcrText && _columnDetails[position.ColumnIndex.Value].AlternateSource != CellValueSources.None)
                 )
                )
            {
                cell.ResetValue();
                cell.NeedsUpdating = true;
            }
            return true;
        }

        /// <summary>
        /// Used when the row above is the header: a user-modified value is copied up, replacing the
        /// cell above rather than merging with it. Header positions themselves are skipped.
        /// </summary>
        private bool MoveUpRowUserValues(TableCellPosition position)
        {
            if (position.RowIndex.Value == 0)
            {
                return true;
            }

            var prev_cell = _tableRows[position.RowIndex.Previous().Value].Cells[position.ColumnIndex.Value];
            var cell = _tableRows[position.RowIndex.Value].Cells[position.ColumnIndex.Value];
            if (cell.UserModified)
            {
                prev_cell.UserText = cell.Text;
                // If setting UserText has not left the target marked as user modified, its value
                // is forced in as user entered, which ForcedRefreshCellOcrText then keeps.
                if (!prev_cell.UserModified)
                {
                    prev_cell.OverrideExistingValue(prev_cell.Text, CellValueSourceTypes.UserEntered);
                }
            }
            return true;
        }

        /// <summary>
        /// Appends a cell's text to the cell above when either holds a user edit, joining with a
        /// space only when both are non-empty: 12 Main and Street give 12 Main Street. Cells
        /// without user edits are left alone, and the header row is skipped.
        /// </summary>
        private bool MergeRowUserValues(TableCellPosition position)
        {
            if (position.RowIndex.Value == 0)
            {
                return true;
            }

            var prev_cell = _tableRows[position.RowIndex.Previous().Value].Cells[position.ColumnIndex.Value];
            var cell = _tableRows[position.RowIndex.Value].Cells[position.ColumnIndex.Value];
            if (prev_cell.UserModified || cell.UserModified)
            {
                if (string.IsNullOrEmpty(prev_cell.Text) || string.IsNullOrEmpty(cell.Text))
                {
                    prev_cell.UserText = prev_cell.Text + cell.Text;
                }
                else
                {
                    prev_cell.UserText = prev_cell.Text + " " + cell.Text;
                }

                if (!prev_cell.UserModified)
                {
                    prev_cell.OverrideExistingValue(prev_cell.Text, CellValueSourceTypes.UserEntered);
                }
            }
            return true;
        }

        /// <summary>
        /// Column form of MergeRowUserValues: joins into the cell on the left, and the first column
        /// is skipped.
        /// </summary>
        private bool MergeColumnUserValues(TableCellPosition position)
        {
            if (position.ColumnIndex.Value == 0)
            {
                return true;
            }

            var prev_cell = _tableRows[position.RowIndex.Value].Cells[position.ColumnIndex.Previous().Value];
            var cell = _tableRows[position.RowIndex.Value].Cells[position.ColumnIndex.Value];
            if (prev_cell.UserModified || cell.UserModified)
            {
                if (string.IsNullOrEmpty(prev_cell.Text) || string.IsNullOrEmpty(cell.Text))
                {
                    prev_cell.UserText = prev_cell.Text + cell.Text;
                }
                else
                {
                    prev_cell.UserText = prev_cell.Text + " " + cell.Text;
                }

                if (!prev_cell.UserModified)
                {
                    prev_cell.OverrideExistingValue(prev_cell.Text, CellValueSourceTypes.UserEntered);
                }
            }
            return true;
        }

        /// <summary>
        /// Replaces every error flag, LowOcrConfidence included, with NeedsValidating alone; OCR
        /// refresh and validation set flags again afterwards. A failure is logged and returns
        /// false, ending the surrounding walk.
        /// </summary>
        private bool ClearCellErrors(TableCellPosition position)
        {
            try
            {
                var cell = _tableRows[position.RowIndex.Value].Cells[position.ColumnIndex.Value];
                cell.Errors = CellValidationErrors.NeedsValidating;
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            return false;
        }

        /// <summary>
        /// Used before reloading OCR into a column whose mapping changed: a computed value is
        /// dropped to no value source so it does not remain from the old mapping.
        /// </summary>
        private bool ClearComputedCellFlag(TableCellPosition position)
        {
            try
            {
                var cell = _tableRows[position.RowIndex.Value].Cells[position.ColumnIndex.Value];
                if (cell.ValueSource == CellValueSourceTypes.ComputedText)
                {
                    cell.OverrideExistingValue(null, CellValueSourceTypes.None);
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            return false;
        }

        private bool SetCellUpdateFlags(TableCellPosition position)
        {
            _tableRows[position.RowIndex.Value].Cells[position.ColumnIndex.Value].NeedsUpdating = true;
            return true;
        }

        /// <summary>
        /// Clears an output cell that has a source but empty OCR text to no value source, so the
        /// computed source can fill it instead of the blank OCR value.
        /// </summary>
        private bool SetComputeCellUpdateWhenEmptyOcr(TableCellPosition position)
        {
            var cell = _tableRows[position.RowIndex.Value].Cells[position.ColumnIndex.Value];
            if (cell.HasEmptyOcrText && _columnDetails[position.ColumnIndex.Value].IsOutput && _columnDetails[position.ColumnIndex.Value].AlternateSource != CellValueSources.None)
            {
                cell.OverrideExistingValue(null, CellValueSourceTypes.None);
            }

            return true;
        }

        /// <summary>
        /// Runs update passes until nothing changes, first in the fast context alone and then in
        /// the full allowed context. Example: allowed Slow becomes Slow and Fast; passes run with
        /// Fast until one changes nothing, then with Slow and Fast until one changes nothing, then
        /// stop. When Fast is not allowed the passes run only in the allowed context, and None runs
        /// no pass.
        /// </summary>
        internal bool RefreshComputedCellValues(GridProcessingContexts allowed_context, PendingUpdateSettings update_settings)
        {
            try
            {
                // The slow context is an operator, not really an item state, and implies that the fast state should also be updated
                if (allowed_context == GridProcessingContexts.Slow)
                {
                    allowed_context |= GridProcessingContexts.Fast;
                }

                // Work upwards through allowed contexts
                GridProcessingContexts update_context = allowed_context;
                if (allowed_context.HasFlag(GridProcessingContexts.Fast))
                {
                    update_context = GridProcessingContexts.Fast;
                }

                while (update_context != GridProcessingContexts.None)
                {
                    // Attempt to update cells in the current context, moving on once nothing changes
                    if (!UpdateCellValues(update_context, update_settings))
                    {
                        if (update_context != allowed_context)
                        {
                            update_context = allowed_context;
                        }
                        else
                        {
                            update_context = GridProcessingContexts.None;
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// One pass over data rows: in each output row, and with UpdateExcludedRows in each
        /// excluded but not ignored row, cells are visited in _processingOrder so a column computes
        /// after the columns it references. Returns true when any cell finished updating or was
        /// validated, which keeps RefreshComputedCellValues looping; an exception ends the pass
        /// with the flag gathered so far.
        /// </summary>
        private bool UpdateCellValues(GridProcessingContexts processing_context, PendingUpdateSettings update_settings)
        {
            bool updated = false;

            try
            {
                foreach (var row_index in DataRowIndexes())
                {
                    bool row_will_be_output = RowWillBeOutput(row_index);

                    // && binds tighter than ||, so the UpdateExcludedRows test only applies to
                    // rows that will not be output.
                    if (row_will_be_output || update_settings.UpdateExcludedRows && !RowIgnored(row_index))
                    {
                        foreach (var column_index in _processingOrder)
                        {
                            var cell = _tableRows[row_index.Value].Cells[column_index];
                            var position = new TableCellPosition(new(column_index), row_index);

                            if (cell.NeedsUpdating)
                            {
                                // A cell whose referenced cells are not ready keeps its flag and
                                // is retried in a later pass.
                                if (ReferencedCellsAreValid(position, update_settings.SubmittingGrid, _columnDetails[column_index].OutputColumn?.AllowBlankReferences ?? false))
                                {
                                    UpdateComputedCellValue(position, cell, processing_context);
                                    updated |= !cell.NeedsUpdating; // Detects change in state, not cell content
                                }
                            }
                            // Validating excluded rows needs ValidateExcludedRows; each validated
                            // cell counts as a change.
                            if (cell.NeedsValidating)
                            {
                                if (row_will_be_output || update_settings.ValidateExcludedRows)
                                {
                                    ValidateCell(cell, position);
                                    updated = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return updated;
        }

        /// <summary>
        /// Options for one ApplyPendingUpdates call; each defaults to false.
        /// </summary>
        public class PendingUpdateSettings
        {
            /// <summary>
            /// Lets cells compute while referenced cells still have no value, as
            /// ReferencedCellsAreValid checks.
            /// </summary>
            public bool SubmittingGrid { get; set; }
            /// <summary>
            /// Also computes rows excluded from output, provided they are not ignored.
            /// </summary>
            public bool UpdateExcludedRows { get; set; }
            /// <summary>
            /// Also validates cells in rows excluded from output.
            /// </summary>
            public bool ValidateExcludedRows { get; set; }
        }

        /// <summary>
        /// A row is output when it is included and not ignored.
        /// </summary>
        private bool RowWillBeOutput(TableRowIndex row_index)
        {
            return GetRowInclude(row_index) && !RowIgnored(row_index);
        }

        /// <summary>
        /// A cell may compute only when every directly referenced cell in its row is up to date and
        /// error-free. A referenced cell with no value source also blocks it, unless the grid is
        /// being submitted or the column allows blank references.
        /// </summary>
        private bool ReferencedCellsAreValid(TableCellPosition position, bool submitting_grid, bool allow_blank_references)
        {
            try
            {
                // Check all direct dependencies of the current cell
                foreach (var column_index in _columnDetails[position.ColumnIndex.Value].ReferencedColumns)
                {
                    var cell = _tableRows[position.RowIndex.Value].Cells[column_index];
                    if (cell.NeedsUpdating || (cell.HasError || cell.ValueSource == CellValueSourceTypes.None && !submitting_grid && !allow_blank_references))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Validates only cells flagged NeedsValidating; the rest pass as they are.
        /// </summary>
        private bool ApplyCellValidation(TableCellPosition position)
        {
            var cell = Cell(position);
            return !cell!.NeedsValidating || ValidateCell(cell, position);
        }

        /// <summary>
        /// Recomputes every error flag except LowOcrConfidence, in order: input format regex, input
        /// value validation, output format regex, then output pattern or database validation. Value
        /// checks run only when the regex before them passed, row placeholders in validation text
        /// are replaced first, and a failed calculation sets ComputeFailed. A status change is
        /// raised at the end; exceptions are logged and return false.
        /// </summary>
        private bool ValidateCell(GridProcessingCell cell, TableCellPosition position)
        {
            try
            {
                // Masking with LowOcrConfidence also clears NeedsValidating, so a validated cell
                // is not visited again until it is flagged.
                cell.Errors &= CellValidationErrors.LowOcrConfidence;

                var column = _columnDetails[position.ColumnIndex.Value];

                if (column.InputFormat.DataType != CellFormatTypes.Text)
                {
                    // The cached input column's format regex is preferred; otherwise the built-in
                    // regex for the data type is used with an empty custom regex, so Custom
                    // formats without a cached column skip the check.
                    var input_validation_regex = column.InputColumn != null ? column.InputColumn.FormatType.ValidationRegex : GetColumnValidationRegex(column.InputFormat.DataType, string.Empty);
                    if (!string.IsNullOrEmpty(input_validation_regex))
                    {
                        if (!Regex.IsMatch(cell.Text ?? string.Empty, input_validation_regex))
                        {
                            cell.Errors |= CellValidationErrors.FailedInputRegex;
                            _logger.LogTrace($"Cell [{position.ColumnIndex.Value + 1}, {position.RowIndex.Value + 1}] failed input regex");
                        }
                    }
                }

                // Input value validation is skipped when the input regex failed or when validation
                // is disabled or empty.
                if (!cell.Errors.HasFlag(CellValidationErrors.FailedInputRegex) && column.InputValueValidationEnabled && !string.IsNullOrEmpty(column.InputValueValidation))
                {
                    var validate = column.InputValueValidation;
                    try
                    {
                        // Text without << holds no placeholders and is compared as it is.
                        if (validate.Contains("<<"))
                        {
                            validate = GetRowPlaceholderReplacer(position.RowIndex).Replace(validate, null, _calculationOptions);
                        }

                        // Compared by value for the input format, so 7 and 007 match in an integer
                        // column.
                        if (!ValuesMatch(column.InputFormat, cell.Text ?? string.Empty, validate))
                        {
                            cell.Errors |= CellValidationErrors.FailedInputValidation;
                        }
                    }
                    catch (PlaceholderCalculationException)
                    {
                        cell.Errors |= CellValidationErrors.ComputeFailed;
                    }
                }

                if (column.OutputColumn != null)
                {
                    var output_validation_regex = column.OutputColumn.FormatType.ValidationRegex;

                    if (!string.IsNullOrEmpty(output_validation_regex))
                    {
                        if (!Regex.IsMatch(cell.Text ?? string.Empty, output_validation_regex))
                        {
                            cell.Errors |= CellValidationErrors.FailedOutputRegex;
                            _logger.LogTrace($"Cell [{position.ColumnIndex.Value + 1}, {position.RowIndex.Value + 1}] failed output regex");
                        }
                    }

                    // Output value validation runs only when neither regex check failed.
                    if (!cell.Errors.HasFlag(CellValidationErrors.FailedInputRegex) && !cell.Errors.HasFlag(CellValidationErrors.FailedOutputRegex)
                        && column.OutputColumn.ValueValidationType != ColumnValidationTypes.NoValidation
                        )
                    {
                        string validate_value = string.Empty;
                        switch (column.OutputColumn.ValueValidationType)
                        {
                            case ColumnValidationTypes.Pattern:
                                validate_value = column.OutputColumn.ValueValidationText ?? string.Empty;
                                break;

                            case ColumnValidationTypes.Database:
                                validate_value = column.OutputColumn.ValueValidationQuery ?? string.Empty;
                                break;
                        }

                        if (!string.IsNullOrWhiteSpace(validate_value))
                        {
                            try
                            {
                                if (validate_value.Contains("<<"))
                                {
                                    validate_value = GetRowPlaceholderReplacer(position.RowIndex).Replace(validate_value, null, _calculationOptions);
                                }

                                switch (column.OutputColumn.ValueValidationType)
                                {
                                    case ColumnValidationTypes.Pattern:
                                        if (!ValuesMatch(column.OutputColumn.FormatType, cell.Text ?? string.Empty, validate_value))
                                        {
                                            cell.Errors |= CellValidationErrors.FailedOutputValidation;
                                        }
                                        break;

                                    case ColumnValidationTypes.Database:
                                        // Database validation passes when the query, after
                                        // placeholder replacement, returns at least one row.
                                        if (!LineItemsUtil.QueryOdbcValidationValue(CreateDataSourceLookupHandlerFactory(PlaceholderReplacer), column.OutputColumn, validate_value, _logger).Any())
                                        {
                                            cell.Errors |= CellValidationErrors.FailedOutputValidation;
                                        }
                                        break;
                                }
                            }
                            catch (PlaceholderCalculationException)
                            {
                                cell.Errors |= CellValidationErrors.ComputeFailed;
                            }
                        }
                    }
                }

                OnCellStatusChanged(this, new(position));

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Compares as numbers for integer, currency and decimal formats, treating unparsable text
        /// as zero, so for integers 007 equals 7 and abc equals 0. Currency text is first
        /// normalised by CurrencyFormatter with the format's decimal places. Other formats compare
        /// as text, ignoring case in the current culture.
        /// </summary>
        private bool ValuesMatch(ICellFormat cell_format, string value1, string value2)
        {
            switch (cell_format.DataType)
            {
                case CellFormatTypes.Integer:
                    return (int.TryParse(value1, out int i1) ? i1 : 0) == (int.TryParse(value2, out int i2) ? i2 : 0);

                case CellFormatTypes.Currency:
                    int decimal_places = CurrencyCellFormat.ExtractDecimalPlacesOrDefault(cell_format);
                    return (decimal.TryParse(CurrencyFormatter.ToDecimalString(value1, decimal_places), out decimal c1) ? c1 : 0.00m) == (decimal.TryParse(CurrencyFormatter.ToDecimalString(value2, decimal_places), out decimal c2) ? c2 : 0.00m);

                case CellFormatTypes.Decimal:
                    return (decimal.TryParse(value1, out decimal d1) ? d1 : 0.00m) == (decimal.TryParse(value2, out decimal d2) ? d2 : 0.00m);

                default:
                    return string.Equals(value1, value2, StringComparison.CurrentCultureIgnoreCase);
            }
        }

        /// <summary>
        /// Public lookup of the built-in regex for a format; Custom returns the given custom regex,
        /// while Text and any other type return empty, which callers treat as no check.
        /// </summary>
        public static string GetColumnValidationRegex(CellFormatTypes cell_type, string custom_regex)
        {
            return cell_type switch
            {
                CellFormatTypes.Text => string.Empty,
                CellFormatTypes.Custom => custom_regex,
                CellFormatTypes.Integer => INTEGER_REGEX,
                CellFormatTypes.Currency => CURRENCY_REGEX,
                CellFormatTypes.Decimal => DECIMAL_REGEX,
                CellFormatTypes.Date => DATE_REGEX,
                _ => string.Empty
            };
        }

        /// <summary>
        /// Computes a cell only when it holds no OCR text and has an output column; otherwise the
        /// update flag is cleared. Columns with no source are done at once, and browse-search
        /// columns only receive their default value when one is set. Other sources run through
        /// ComputeCellValue when they are fast or the context includes Slow, and otherwise stay
        /// flagged for a slow pass.
        /// </summary>
        private bool UpdateComputedCellValue(TableCellPosition position, GridProcessingCell cell, GridProcessingContexts processing_context)
        {
            if (!cell.HasOcrText && _columnDetails[position.ColumnIndex.Value].OutputColumn != null)
            {
                var output_column = _columnDetails[position.ColumnIndex.Value].OutputColumn!;

                // Check for a data source
                if (output_column.AlternateSource == CellValueSources.None || _columnDetails[position.ColumnIndex.Value].SearchType == CellSearchType.Browse)
                {
                    // Final location for any default values
                    if (_columnDetails[position.ColumnIndex.Value].SearchType == CellSearchType.Browse && !string.IsNullOrEmpty(output_column.DefaultValue))
                    {
                        // Browse columns are not queried here; they only receive their default
                        // value with the row's placeholders replaced.
                        try
                        {
                            string text = GetRowPlaceholderReplacer(position.RowIndex!).Replace(output_column.DefaultValue!,
                                null,
                                _calculationOptions
                            );

                            cell.ComputedText = text;
                        }
                        catch (PlaceholderCalculationException)
                        {
                            cell.Errors |= CellValidationErrors.ComputeFailed;
                        }
                    }
                    else
                    {
                        // Nothing to compute, so the cell is finished.
                        cell.NeedsUpdating = false;
                    }
                }
                else
                {
                    // Skip static text processing in the PriraTor item creation loop
                    if (IsFastComputedCell(output_column) || processing_context.HasFlag(GridProcessingContexts.Slow))
                    {
                        ComputeCellValue(position, cell, output_column);
                    }
                }
            }
            else
            {
                cell.NeedsUpdating = false;
            }

            return true;
        }

        /// <summary>
        /// Static text and SQL list lookups count as fast; single SQL queries and browse lookups
        /// count as slow and wait for a Slow context. Any other source is not computed here and
        /// counts as fast.
        /// </summary>
        private bool IsFastComputedCell(GridOutputColumnConfiguration output_column)
        {
            switch (output_column.AlternateSource)
            {
                case CellValueSources.Static:
                case CellValueSources.SqlQueryWithList:
                    return true;

                case CellValueSources.SqlQuery:
                case CellValueSources.Browse:
                case CellValueSources.BrowseWithList:
                    return false;

                default:
                    // Not a computed cell
                    return true;
            }
        }

        /// <summary>
        /// Sources share one path: the Static and SQL cases load their text and jump with goto into
        /// the browse case, where the row's placeholders are replaced and the value is fetched.
        /// Browse sources start from empty text, and sources not listed return without touching the
        /// cell.
        /// </summary>
        private bool ComputeCellValue(TableCellPosition position, GridProcessingCell cell, GridOutputColumnConfiguration output_column)
        {
            string text = string.Empty;
            switch (output_column.AlternateSource)
            {
                case CellValueSources.Static:
                    text = output_column.StaticValue ?? string.Empty;
                    goto case CellValueSources.Browse;

                case CellValueSources.SqlQuery:
                case CellValueSources.SqlQueryWithList:
                    text = output_column.SqlQuery ?? string.Empty;
                    goto case CellValueSources.Browse;

                default:
                    return true;

                case CellValueSources.Browse:
                case CellValueSources.BrowseWithList:
                    try
                    {
                        var placeholder_replacer = GetRowPlaceholderReplacer(position.RowIndex);
                        text = placeholder_replacer.Replace(text, null, _calculationOptions);

                        switch (output_column.AlternateSource)
                        {
                            case CellValueSources.SqlQueryWithList:
                            case CellValueSources.Browse:
                            case CellValueSources.BrowseWithList:
                                // SqlQueryWithList queries the data source, while browse sources
                                // ask the integration for a list. The cell takes a value only when
                                // the list has exactly one item, or when the default value matches
                                // an item, trying a case-sensitive match before a case-insensitive
                                // one; otherwise it is set empty.
                                if (output_column.AlternateSource == CellValueSources.SqlQueryWithList)
                                {
                                    LineItemsUtil.QueryOdbcCellValue(CreateDataSourceLookupHandlerFactory(placeholder_replacer), output_column, text, _logger, out var items);
                                    cell.ListItems = items;
                                }
                                else
                                {
                                    // Create a new replacer copy to pass through
                                    var context = new IntegrationContext(_parentDocument.AppContext, _windowReference, _itemProgressFactory, placeholder_replacer, false)
                                    {
                                        PluginAdhocSettings = output_column.PluginSettings.SystemProperties
                                    };

                                    // Get the list from a 3rd party plugin
                                    var replacer = GetRowPlaceholderReplacer(position.RowIndex);
                                    IntegrationsUtil.GetOutputColumnValueList(_parentDocument.AppContext, _parentDocument.AppContext.Integrations, _kfi, _kfiField, output_column, context, _integrationEvents, replacer, out var items, _logger);
                                    cell.ListItems = items;
                                }

                                if (cell.ListItems?.Count == 1)
                                {
                                    cell.ComputedText = cell.ListItems[0].DisplayValue ?? string.Empty;
                                }
                                else if (cell.ListItems?.Count > 1 && !string.IsNullOrEmpty(output_column.DefaultValue))
                                {
                                    string default_lookup_value = placeholder_replacer.Replace(output_column.DefaultValue!,
                                        null,
                                        _calculationOptions
                                    );

                                    int match_index = cell.FindListItemIndex(default_lookup_value, StringComparison.CurrentCulture);
                                    if (match_index == -1)
                                    {
                                        match_index = cell.FindListItemIndex(default_lookup_value, StringComparison.CurrentCultureIgnoreCase);
                                    }

                                    if (match_index > -1)
                                    {
                                        cell.ComputedText = cell.ListItems[match_index].DisplayValue ?? string.Empty;
                                    }
                                    else
                                    {
                                        cell.ComputedText = string.Empty;
                                    }
                                }
                                else
                                {
                                    cell.ComputedText = string.Empty;
                                }

                                // A non-empty list flags ValueNotInLookup when the cell text is
                                // not an exact item; an empty or missing list flags QueryFailed.
                                if (cell.ListItems?.Any() == true)
                                {
                                    if (cell.FindListItemIndex(cell.Text, StringComparison.CurrentCulture) == -1)
                                    {
                                        cell.Errors |= CellValidationErrors.ValueNotInLookup;
                                    }
                                }
                                else
                                {
                                    cell.Errors |= CellValidationErrors.QueryFailed;
                                }
                                break;

                            // A single SQL query takes the first returned item as the value; no
                            // rows or a failed query leave the cell empty with QueryFailed.
                            case CellValueSources.SqlQuery:
                                if (LineItemsUtil.QueryOdbcCellValue(CreateDataSourceLookupHandlerFactory(placeholder_replacer), output_column, text, _logger, out var single_item) && single_item.Count > 0)
                                {
                                    cell.ComputedText = single_item[0].DisplayValue ?? string.Empty;
                                    cell.ListItems = single_item;
                                }
                                else
                                {
                                    cell.ComputedText = string.Empty;
                                    cell.Errors |= CellValidationErrors.QueryFailed;
                                }
                                break;

                            case CellValueSources.Static:
                                cell.ComputedText = text;
                                break;
                        }
                    }
                    catch (PlaceholderCalculationException)
                    {
                        // A failed placeholder calculation empties the cell and flags
                        // ComputeFailed.
                        cell.ComputedText = string.Empty;
                        cell.Errors |= CellValidationErrors.ComputeFailed;
                    }

                    return true;
            }
        }

        /// <summary>
        /// Returns a clone of PlaceholderReplacer with a handler for one row registered on it, so
        /// row placeholders resolve against that row; the handler goes on the clone, not on
        /// PlaceholderReplacer.
        /// </summary>
        public PlaceholderReplacer GetRowPlaceholderReplacer(TableRowIndex row_index)
        {
            return PlaceholderReplacer.Clone().RegisterHandler(GetRowPlaceholderHandler(row_index));
        }

        /// <summary>
        /// Captures the row as two snapshots: the text of its OCR-type cells in column order and
        /// its output values by output position. The row number passed is the table index minus
        /// one, so the first data row is 0.
        /// </summary>
        private LineItemsRowPlaceholderHandler GetRowPlaceholderHandler(TableRowIndex row_index)
        {
            // Determine placeholders required
            var input_columns = _tableRows[row_index.Value].Cells.Where(column => column.Type == GridCellTypes.OCR)
                .Select(input_cell => input_cell.Text ?? string.Empty)
                .ToArray();
            var output_columns = RowOutputValues(row_index).ToArray();

            return new LineItemsRowPlaceholderHandler(row_index.Value - 1, input_columns, output_columns);
        }

        /// <summary>
        /// True for indexes from 0 to ColumnCount - 1.
        /// </summary>
        public bool ColumnExists(int column_index)
        {
            return column_index.IsBetween(0, ColumnCount - 1);
        }

        /// <summary>
        /// Adds a recognition row line at y_position, inserts a blank table row and reloads OCR
        /// into the new row and the row it was split from. Example: index 3 with 10 rows gives
        /// first 3, last min(10, 4) = 4 and target 3; index 0 gives target 1, so the header is
        /// never displaced. The range is worked out before the insert, so last stays in range once
        /// the row count grows.
        /// </summary>
        public bool InsertRow(TableRowIndex table_row_index, int y_position)
        {
            try
            {
                var first_row_to_refresh = new TableRowIndex(Math.Max(0, table_row_index.Value));
                var last_row_to_refresh = new TableRowIndex(Math.Min(RowCount, first_row_to_refresh.Next().Value));
                var target_row_to_refresh = new TableRowIndex(Math.Clamp(first_row_to_refresh.Value, 1, RowCount));

                RecognitionResult!.AddRow(y_position);
                RecognitionResult.RefreshCellContents(true);

                // The row is inserted with reporting off; reporting is then set to Any so every
                // value change made by the forced OCR refresh reaches listeners.
                AlertValueChangedTypes = CellValueSourceTypes.None; // For refresh

                // Copy existing configuration into the new row
                _tableRows.Insert(target_row_to_refresh.Value, GenerateBlankRow(target_row_to_refresh));
                OnRowInserted(target_row_to_refresh);

                AlertValueChangedTypes = CellValueSourceTypes.Any; // For refresh

                // Drop user values in the old OCR cells
                ApplyActionToRange(new(0), new(OcrColumnsCount - 1), first_row_to_refresh, last_row_to_refresh, ForcedRefreshCellOcrText);

                // Ensure the sequence placeholder gets updated
                AlertValueChangedTypes = CellValueSourceTypes.ComputedText; // Reset for normal processing

                // Computed values in both rows are reset so row-dependent formulas recompute, and
                // line-number placeholder columns are reset for every later row, whose position
                // shifted.
                ApplyActionToRange(new(0), new(ColumnCount - 1), first_row_to_refresh, last_row_to_refresh, ResetComputedValue);

                ResetLineNumberPlaceholderCells(last_row_to_refresh.Next());

                return ApplyPendingUpdates();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Adds rows below the header from saved row spacing. RowDistances holds the saved page
        /// height, the gap from the header to the first row line, then each later row line's offset
        /// from that line, scaled by current image height over saved height. Example: saved [2000,
        /// 10, 40, 80] with a 1000-high image scales by 0.5, moves the first line down 5 and gives
        /// offsets [20, 40]; with MaxRows 4 the last step of 20 extends them to [20, 40, 60, 80].
        /// </summary>
        internal bool AddManualRows()
        {
            try
            {
                AlertValueChangedTypes = CellValueSourceTypes.None; // For refresh and row delete

                RecognitionResult!.UsingSavedRows = InputDocument!.RememberRows;

                var add_line = RecognitionResult.RowLocations[1];

                var row_distances = InputDocument.RowDistances ?? new();
                // When rows are not remembered, saved spacing is ignored and the single gap
                // between the first two row lines is used.
                if (InputDocument.RememberRows == false)
                {
                    row_distances = new();
                }

                // UsingSavedRows ends up true whenever any saved spacing is in use.
                RecognitionResult.UsingSavedRows = row_distances.Count > 0;

                double page_scale = 1;
                if (row_distances.Count > 1) // then height was saved
                {
                    page_scale = RecognitionResult.ImageDimensions.Height / Convert.ToDouble(row_distances[0]);
                }

                if (row_distances.Count > 2)
                {
                    RecognitionResult.RowLocations[1] += Convert.ToInt32(Math.Round(page_scale * Convert.ToDouble(row_distances[1])));
                }

                // User can change number of rows after saving distances
                var total_rows = Math.Max(1, InputDocument.MaxRows);

                add_line = RecognitionResult.RowLocations[1];

                List<int> new_relative_distances = new();
                if (row_distances.Count > 2)
                {
                    new_relative_distances = row_distances.Skip(2).Select(d => Convert.ToInt32(Math.Round(page_scale * Convert.ToDouble(d)))).ToList();
                }
                else
                {
                    new_relative_distances.Add(add_line - RecognitionResult.RowLocations[0]);
                }

                // With one offset the step is that offset; with several it is the gap between the
                // last two.
                if (new_relative_distances.Count < total_rows)
                {
                    var step = new_relative_distances.First();
                    if (new_relative_distances.Count > 1)
                    {
                        step = new_relative_distances.Last() - new_relative_distances[^2];
                    }

                    // Add more rows than were stored
                    while (new_relative_distances.Count < total_rows)
                    {
                        new_relative_distances.Add(new_relative_distances.Last() + step);
                    }
                }

                // Row lines are added relative to the first row line, and each blank table row is
                // inserted just below the previous one, starting at row 1.
                for (int row_index = 0; row_index < total_rows; row_index++)
                {
                    RecognitionResult.AddRow(add_line + new_relative_distances[row_index]);
                    _tableRows.Insert(row_index + 1, GenerateBlankRow(new TableRowIndex(row_index + 1)));
                }

                RecognitionResult.RefreshCellContents(true);

                AlertValueChangedTypes = CellValueSourceTypes.ComputedText;

                // Don't do all clear on the headers as the column layout may have changed
                ApplyActionToDataRows(ResetComputedValue);
                return ApplyPendingUpdates();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// The update step every editing method ends with: recomputes flagged cells up to
        /// ProcessingLimit, then validates every data-row cell still flagged, including cells in
        /// excluded and ignored rows. A null settings object means every option is off; exceptions
        /// are logged and return false.
        /// </summary>
        public bool ApplyPendingUpdates(PendingUpdateSettings? update_settings = null)
        {
            try
            {
                // For all cells in non-ignored rows, update any results that depend on this one
                RefreshComputedCellValues(ProcessingLimit, update_settings ?? new());

                ApplyActionToDataRows(ApplyCellValidation);

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// The header is never ignored, and a row index past the end counts as ignored; both Auto
        /// and Manual ignores count.
        /// </summary>
        public bool RowIgnored(TableRowIndex row_index)
        {
            if (row_index.Value == 0)
            {
                return false;
            }
            return row_index.Value >= _tableRows.Count || _tableRows[row_index.Value].Ignore != IgnoredStates.None;
        }

        /// <summary>
        /// Lifts any ignore, automatic or manual, and marks an unignored row Manual, which
        /// AutoIgnoreRows and ChangeDocumentMapping keep. The header cannot be toggled, an index
        /// past the end returns true without change, and no update pass runs here.
        /// </summary>
        public bool ToggleIgnoreRow(TableRowIndex row_index)
        {
            try
            {
                if (row_index.Value == 0)
                {
                    return false;
                }

                if (row_index.Value < _tableRows.Count)
                {
                    if (_tableRows[row_index.Value].Ignore == IgnoredStates.None)
                    {
                        _tableRows[row_index.Value].Ignore = IgnoredStates.Manual;
                    }
                    else
                    {
                        _tableRows[row_index.Value].Ignore = IgnoredStates.None;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        public bool DeleteRow(AnnotationRowLineIndex target_row_line_index)
        {
            return DeleteRows([target_row_line_index]);
        }

        /// <summary>
        /// Deletes table rows by their annotation row lines, highest first so earlier deletions do
        /// not shift later targets. For each, the recognition line is removed, user edits in the
        /// deleted row move into the row above, the row is dropped and the row above reloads OCR.
        /// Line-number placeholders are then reset from the lowest affected row, and one update
        /// pass runs at the end.
        /// </summary>
        public bool DeleteRows(List<AnnotationRowLineIndex> target_row_line_indexes)
        {
            try
            {
                var start_row = new TableRowIndex(-1);

                foreach (AnnotationRowLineIndex target_row_line_index in target_row_line_indexes.OrderByDescending(r => r.Value))
                {
                    RecognitionResult!.RemoveRow(target_row_line_index);
                    RecognitionResult.RefreshCellContents(true); // Need to know about any nearby new lines

                    var target_row = ConvertAnnotationRowLineToAnnotaionGridRow(target_row_line_index);

                    TableRowIndex delete_index = new(ConvertAnnotationGridToTableRow(target_row).Value.Clamp(1, RowCount - 1));
                    TableRowIndex refresh_index = new(ConvertAnnotationGridToTableRow(target_row.Previous()).Value.Clamp(ConvertOcrToTableRow(new(0)).Value, RowCount - 1));

                    // start_row keeps the lowest refreshed row across all deletions.
                    if (start_row.Value < 0 || refresh_index.Value < start_row.Value)
                    {
                        start_row = refresh_index;
                    }

                    // Move any user keyboard or placeholder changes to the row above
                    if (delete_index.Value < RowCount - 1 /* Can't merge to next row on last line */)
                    {
                        AlertValueChangedTypes = CellValueSourceTypes.Any;

                        // When the row above is the header, only input columns are copied up,
                        // replacing rather than merging.
                        if (refresh_index.Value == 0)
                        {
                            ApplyActionToRange(new(0), new(OcrColumnsCount - 1), delete_index, delete_index, MoveUpRowUserValues);
                        }
                        else
                        {
                            ApplyActionToRange(new(0), new(ColumnCount - 1), delete_index, delete_index, MergeRowUserValues);
                        }
                    }

                    // Reporting is off while the row is removed; OnRowDeleted still fires for
                    // listeners.
                    AlertValueChangedTypes = CellValueSourceTypes.None; // For refresh and row delete

                    // Ignore ordering, very important
                    _tableRows.RemoveAt(delete_index.Value);
                    OnRowDeleted(delete_index);

                    // Update Ocr if there is a row to merge in
                    if (refresh_index.Value < RowCount)
                    {
                        // Reporting is Any while the row above reloads OCR, so its value changes
                        // reach listeners, and is narrowed again before the next deletion.
                        AlertValueChangedTypes = CellValueSourceTypes.Any;

                        ApplyActionToRange(new(0), new(OcrColumnsCount - 1), refresh_index, refresh_index, ForcedRefreshCellOcrText);

                        // Ensure the sequence placeholder gets updated
                        ApplyActionToRange(new(0), new(ColumnCount - 1), refresh_index, refresh_index, ResetComputedValue);
                    }

                    // Must leave recognition dependent updates disabled
                    AlertValueChangedTypes = CellValueSourceTypes.ComputedText;
                }

                if (start_row.Value > -1)
                {
                    ResetLineNumberPlaceholderCells(start_row);
                }

                return ApplyPendingUpdates();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Adds a recognition column line at x_position and an input column at the given index,
        /// capped at OcrColumnsCount so it always lands before the static columns. OCR text is
        /// reloaded over the whole grid with reporting set to Any, then every computed value is
        /// reset for recalculation.
        /// </summary>
        public bool InsertColumn(TableColumnIndex column_index, int x_position)
        {
            try
            {
                var column_to_insert = new TableColumnIndex(Math.Min(OcrColumnsCount, column_index.Value));
                RecognitionResult!.AddColumn(x_position);
                RecognitionResult.RefreshCellContents(true);

                AlertValueChangedTypes = CellValueSourceTypes.None; // For grid refresh

                InsertGridColumn(column_to_insert);
                RefreshInputColumnReferences();

                // Drop user values in the new OCR cells
                AlertValueChangedTypes = CellValueSourceTypes.Any; // For new column
                RefreshGridOcrText();

                AlertValueChangedTypes = CellValueSourceTypes.ComputedText; // Reset for normal calculations

                ApplyActionToGrid(ResetComputedValue);

                return ApplyPendingUpdates();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Inserts an OCR cell into every row and a column detail at the index, renumbering later
        /// input sources. Without an output document the new column takes the output position equal
        /// to its index and later positions shift up: positions [0, 1, 2] with an insert at 1
        /// become [0, 2, 3] plus the new 1. With an output document the new column starts unmapped.
        /// </summary>
        private bool InsertGridColumn(TableColumnIndex column_index)
        {
            for (int row = 0; row < RowCount; row++)
            {
                _tableRows[row].Cells.Insert(column_index.Value, new GridProcessingCell(GridCellTypes.OCR, OnCellValueChanged));
            }

            var output_position = new TableColumnIndex(-1);
            if (OutputDocument == null)
            {
                output_position = column_index;
            }

            foreach (var details in _columnDetails)
            {
                if (details.SourceInputColumn >= column_index.Value)
                {
                    details.SourceInputColumn += 1;
                }

                if (output_position.Value > -1 && details.OutputPosition >= column_index.Value)
                {
                    details.OutputPosition += 1;
                }
            }

            var details2 = new GridProcessingColumn(column_index.Value, _kfiField, _parentDocument.SourceType);
            details2.OutputPosition = output_position.Value;

            _columnDetails.Insert(column_index.Value, details2);
            OnColumnInserted(column_index);

            // Rebuilds OutputColumnIndexes, output configuration and references from the changed
            // positions.
            UpdateOutputColumnDetails();
            return true;
        }

        /// <summary>
        /// Duplicates a row of a data-source grid below itself, or at insert_at, inserting the
        /// source row's query values at the matching result row so later reloads stay aligned. Each
        /// copied cell's position is reported to CellValueChanged listeners with the table as
        /// sender, then line-number placeholder columns are reset from the new row down before the
        /// update pass.
        /// </summary>
        public bool DuplicateDataRow(TableRowIndex table_row, TableRowIndex? insert_at = default)
        {
            try
            {
                var data_row_to_insert = insert_at ?? table_row.Next();

                var copy_row = _tableRows[table_row.Value].Copy(OnCellValueChanged);

                AlertValueChangedTypes = CellValueSourceTypes.None; // For grid refresh

                var source_ocr_index = ConvertTableToOcrRow(table_row);
                var target_index = ConvertTableToOcrRow(data_row_to_insert);

                // Ensure that computed cells refresh correctly
                AlertValueChangedTypes = CellValueSourceTypes.ComputedText; // Reset for normal calculations

                // QueryResults must exist here, so this applies to data-source grids.
                QueryResults!.Cells.InsertRow(target_index.Value, QueryResults.Cells.Row(source_ocr_index.Value));

                _tableRows.Insert(data_row_to_insert.Value, copy_row);
                OnRowInserted(data_row_to_insert);

                // Mark any trees of this item as being out of date
                foreach (var cell in copy_row.Cells)
                {
                    OnCellValueChanged(this, new(GetPositionOfCell(cell)));
                }

                ResetLineNumberPlaceholderCells(data_row_to_insert);

                return ApplyPendingUpdates();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Removes recognition column line target_column_line_index and the input column with that
        /// index, clamped to the input columns. When will_refresh_ocr holds, user edits merge into
        /// the column on the left first; the column is then unmapped, its output configuration
        /// returning as a static column when there is an output document, and the left column
        /// reloads OCR before every computed value is reset.
        /// </summary>
        public bool DeleteColumn(AnnotationColumnLineIndex target_column_line_index)
        {
            try
            {
                RecognitionResult!.RemoveColumn(target_column_line_index.Value);
                RecognitionResult.RefreshCellContents(true); // Need to know about any nearby new lines

                var delete_index = new TableColumnIndex((target_column_line_index.Value).Clamp(0, OcrColumnsCount - 1));
                bool will_refresh_ocr = delete_index.Value > 0 || delete_index.Value < OcrColumnsCount - 1;
                var first_row = ConvertOcrToTableRow(new OcrRowIndex(0));

                // Move any user keyboard or placeholder changes to the column to the left
                if (will_refresh_ocr)
                {
                    AlertValueChangedTypes = CellValueSourceTypes.Any;
                    ApplyActionToRange(delete_index, delete_index, first_row, new(RowCount - 1), MergeColumnUserValues);
                }

                // Drop the current kfi value, a mapped and unmapped output column is treated the same
                AlertValueChangedTypes = CellValueSourceTypes.None; // For un-map event, may attract a IndexOutOfRange exception during output
                UnmapOcrColumn(delete_index);
                RefreshInputColumnReferences();
                AlertValueChangedTypes = CellValueSourceTypes.Any; // For recalculate

                // Update Ocr if there is a column to merge in, may not be for the right click; has to be done after re-mapping to account for the grid changes
                if (will_refresh_ocr)
                {
                    // Ensure that the OCR cells of the new column retain their OCR state
                    var refresh_index = new TableColumnIndex((target_column_line_index.Value - 1).Clamp(0, OcrColumnsCount - 1));
                    ApplyActionToRange(refresh_index, refresh_index, first_row, new(RowCount - 1), ForcedRefreshCellOcrText);
                }

                // Must leave recognition dependent updates disabled
                AlertValueChangedTypes = CellValueSourceTypes.ComputedText;
                ApplyActionToGrid(ResetComputedValue);
                return ApplyPendingUpdates();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Discards a cell's value, reloads its source text from the query or recognition results
        /// when the column has one, and clears empty-OCR output cells so they compute again; then
        /// runs a full update pass.
        /// </summary>
        public bool ResetCell(TableCellPosition position)
        {
            try
            {
                _tableRows[position.RowIndex.Value].Cells[position.ColumnIndex.Value].Reset();

                // Ensure that computed cells refresh correctly
                AlertValueChangedTypes = CellValueSourceTypes.Any; // For new column

                if (LineItemsUtil.IsDataSource(_parentDocument.SourceType))
                {
                    if (position.ColumnIndex.Value < QueryResults!.ColumnCount)
                    {
                        RefreshCellQueryText(position);
                    }
                }
                else
                {
                    if (position.ColumnIndex.Value < OcrColumnsCount)
                    {
                        RefreshCellOcrText(position);
                    }
                }

                SetComputeCellUpdateWhenEmptyOcr(position);

                AlertValueChangedTypes = CellValueSourceTypes.ComputedText; // Reset for normal calculations
                return ApplyPendingUpdates();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Resets each cell of the row in turn; each ResetCell runs its own update pass, so a row
        /// costs one pass per column, and the first failure stops the rest.
        /// </summary>
        public bool ResetRow(TableRowIndex row_index)
        {
            return ApplyActionToRow(row_index, ResetCell);
        }

        /// <summary>
        /// Removes an input column from the table and renumbers the remaining input sources.
        /// Without an output document the removed column's output slot disappears, so later output
        /// positions move down one; with an output document positions are kept and
        /// ReInsertOutputColumn puts its configuration back as a static column.
        /// </summary>
        private bool UnmapOcrColumn(TableColumnIndex column_index)
        {
            var old_column = _columnDetails[column_index.Value];

            // Remove the OCR grid input
            RemoveProcessingColumn(column_index);

            int first_input_output_index = -1; // Any trailing output separators have been moved to the end of the grid
            if (OutputDocument == null)
            {
                first_input_output_index = old_column.OutputPosition;
            }

            foreach (var details in _columnDetails)
            {
                if (details.SourceInputColumn > column_index.Value)
                {
                    details.SourceInputColumn -= 1;
                }

                // Account for the changes to the shape of the grid caused by the removed static output column, again, there are no trailing separators in mapped grids
                if (first_input_output_index > -1 && details.OutputPosition > first_input_output_index)
                {
                    details.OutputPosition -= 1;
                }
            }

            ReInsertOutputColumn(old_column);
            return true;
        }

        /// <summary>
        /// Inserts a column detail back as a static column just before the first static column with
        /// a higher output position, or at the end. Example: static columns at positions 3 and 6
        /// take a reinserted position 4 between them. Returns the new index, or -1 when there is no
        /// output document or no output position; the output mapping is rebuilt either way.
        /// </summary>
        private int ReInsertOutputColumn(GridProcessingColumn column_details)
        {
            int new_static_column_index = -1;
            // Re-insert the static column locator
            if (OutputDocument != null && column_details.OutputPosition > -1)
            {
                new_static_column_index = _columnDetails.FindIndex(column => column.SourceInputColumn == -1 && column.OutputPosition > column_details.OutputPosition);
                if (new_static_column_index == -1)
                {
                    new_static_column_index = _columnDetails.Count; // Output is in the last column, not 'Find Mapping' any trailing separators
                }

                for (int row = 0; row < RowCount; row++)
                {
                    _tableRows[row].Cells.Insert(new_static_column_index, new GridProcessingCell(GridCellTypes.Static, OnCellValueChanged));
                }

                column_details.SourceInputColumn = -1;
                _columnDetails.Insert(new_static_column_index, column_details);
                OnColumnInserted(new(new_static_column_index));
            }

            UpdateOutputColumnDetails();
            return new_static_column_index;
        }

        /// <summary>
        /// Finds output columns whose static text or query holds a placeholder with GL inside
        /// &lt;&lt; &gt;&gt;, matched case-insensitively as in &lt;&lt;gl&gt;&gt;, and resets their
        /// computed values from start_row to the last row. Row inserts and deletes call this so
        /// those values recompute for rows whose position changed.
        /// </summary>
        private bool ResetLineNumberPlaceholderCells(TableRowIndex start_row)
        {
            // Not the default GL logic, but look for the pattern
            if (OutputDocument != null && start_row.Value < RowCount)
            {
                for (int i = 0; i < OutputDocument.Columns.Count; i++)
                {
                    var output_column = OutputDocument.Columns[i];
                    string? text = null;
                    switch (output_column.AlternateSource)
                    {
                        case CellValueSources.Static:
                            text = output_column.StaticValue;
                            break;

                        case CellValueSources.None:
                            break;

                        default:
                            text = output_column.SqlQuery;
                            break;
                    }

                    if (!string.IsNullOrEmpty(text) && Regex.IsMatch(text, "<<[^>]*GL[^<]*>>", RegexOptions.IgnoreCase))
                    {
                        ApplyActionToRange(new(OutputColumnIndexes[i]), new(OutputColumnIndexes[i]), start_row, new(RowCount - 1), ResetComputedValue);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// One header per table column, static columns included, each from OcrColumnHeader.
        /// </summary>
        public List<string> ColumnHeaders => Enumerable.Range(0, ColumnCount).Select(column_index => OcrColumnHeader(new(column_index))).ToList();

        public List<string> OcrColumnHeaders => Enumerable.Range(0, OcrColumnsCount).Select(column_index => OcrColumnHeader(new(column_index))).ToList();

        /// <summary>
        /// Columns covered by the input document take its display name; others use the header row's
        /// cell text, or empty when that is null.
        /// </summary>
        public string OcrColumnHeader(TableColumnIndex column_index)
        {
            if (InputDocument != null && column_index.Value < InputDocument.Columns.Count)
            {
                return InputDocument.ColumnDisplayName(column_index.Value);
            }
            else
            {
                return Cell(new(column_index, HeaderRowIndex))!.Text ?? string.Empty;
            }
        }

        public List<string> ColumnOutputHeaders => Enumerable.Range(0, _columnDetails.Count).Select(column_index => ColumnOutputHeader(new(column_index))).ToList();

        /// <summary>
        /// Gives the configured output name, Output n with a 1-based position for a mapped column
        /// without configuration, or (ignore) for a column with no output position.
        /// </summary>
        internal string ColumnOutputHeader(TableColumnIndex column_index)
        {
            int output_position = _columnDetails[column_index.Value].OutputPosition;
            if (output_position > -1)
            {
                if (_columnDetails[column_index.Value].OutputColumn != null)
                {
                    return _columnDetails[column_index.Value].OutputColumn!.Name ?? string.Empty;
                }
                else
                {
                    return $"Output {output_position + 1}";
                }
            }
            return IGNORED_COLUMN;
        }

        public GridProcessingColumn ColumnDetails(TableColumnIndex column_index)
        {
            return _columnDetails[column_index.Value];
        }

        public IEnumerable<TableColumnIndex> ColumnIndexes => Enumerable.Range(0, _columnDetails.Count).Select(i => new TableColumnIndex(i));

        /// <summary>
        /// Set by SetDocumentMapping or GenerateInputDocument; null means the layout comes from the
        /// results alone.
        /// </summary>
        public GridInputDocumentConfiguration? InputDocument { get; private set; }
        public GridOutputDocumentConfiguration? OutputDocument { get; private set; }
        /// <summary>
        /// Output document used when no input document is chosen; resolved once in the constructor.
        /// </summary>
        internal GridOutputDocumentConfiguration? DefaultOutputDocument { get; private set; }

        /// <summary>
        /// Rebuilds the grid only when the input or output document actually changed. Manually
        /// ignored rows are noted by index before the rebuild and marked again afterwards, while
        /// automatic ignores are recomputed by the rebuild.
        /// </summary>
        public bool ChangeDocumentMapping(GridInputDocumentConfiguration? input_document)
        {
            if (SetDocumentMapping(input_document))
            {
                var manual_ignored = Enumerable.Range(1, _tableRows.Count - 1).Where(i => _tableRows[i].Ignore == IgnoredStates.Manual).ToList();

                BuildGridTable();

                foreach (var ignore in manual_ignored)
                {
                    _tableRows[ignore].Ignore = IgnoredStates.Manual;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates and saves an input document from the current grid when none is set: one column
        /// per input column, named by its current header, with its output position and input
        /// format. Does nothing and returns true when an input document already exists.
        /// </summary>
        public bool GenerateInputDocument(KfiFieldConfiguration kfi_field, string name, string description, int page_width, PlaceholderReplacer placeholder_replacer)
        {
            try
            {
                if (InputDocument == null)
                {
                    var column_names = OcrColumnHeaders;

                    _logger.LogInformation("Creating new input document " + name);

                    var new_input_document = GridInputDocumentConfiguration.CreateNew();
                    _profileManager.InputDocuments.Add(new_input_document);
                    InputDocument = new_input_document;
                    InputDocument.Name = name;
                    InputDocument.Description = description;
                    InputDocument.OutputDocument = kfi_field.GridDefaultPromptOutput;
                    InputDocument.FilterTag = placeholder_replacer.Replace(kfi_field.GridDefaultFilterTag ?? string.Empty);
                    // The pages to skip are the pages moved past since the document's initial
                    // first page.
                    InputDocument.SkipStartPages = _parentDocument.FirstPage - _parentDocument.InitialFirstPage;

                    for (int i = 0; i < OcrColumnsCount; i++)
                    {
                        InputDocument.Columns.Add(new()
                        {
                            Name = column_names[i],
                            Description = string.Empty,
                            OutputColumnIndex = _columnDetails[i].OutputPosition,
                            FormatType = _columnDetails[i].InputFormat
                        });
                    }

                    SaveColumnLocations(page_width);

                    _profileManager.InputDocuments.SaveChanges();
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Stores column lines as percentages of page_width, so 300 on a 1200-wide page is saved as
        /// 25. With a header row, each column's header words are stored the same way when the
        /// name's space-separated word count equals the recognised words in its header cell, and as
        /// -1 per word otherwise.
        /// </summary>
        public void SaveColumnLocations(int page_width)
        {
            if (InputDocument == null)
            {
                return;
            }

            // Always define the column locations percentage, as target page size may change if configured in device DPI resolutions
            var width = new decimal(page_width);
            InputDocument.ColumnLocations = RecognitionResult!.ColumnLocations.Select(x => (decimal)x / width * 100).ToList();

            if (HasHeader)
            {
                for (int i = 0; i < InputDocument.Columns.Count; i++)
                {
                    var column = InputDocument.Columns[i];

                    var header_words = column.Name.Split(' ').Length;
                    var ocr_cell = ConvertTableToOcrPosition(new(new(i), new(0)));
                    if (header_words == RecognitionResult[ocr_cell].Contents.Count)
                    {
                        column.WordLocations = RecognitionResult[ocr_cell]
                            .Contents.Select(i => (decimal)RecognitionResult.GridWords[i].Left / width * 100).ToList();
                    }
                    else
                    {
                        column.WordLocations = Enumerable.Repeat(new decimal(-1), header_words).ToList();
                    }
                }
            }
        }

        /// <summary>
        /// Saves row spacing in the layout AddManualRows reads: page height, the gap from the
        /// lowest header word to the first row line, 0 without header words, then each later row
        /// line's offset from the first row line.
        /// </summary>
        public void SaveRowDistances(int page_height)
        {
            if (InputDocument == null)
            {
                return;
            }

            List<int> row_distances = new();

            // Save document height
            row_distances.Add(page_height);
            // Save footer distance
            if (RecognitionResult!.HeaderWords.Length != 0)
            {
                row_distances.Add(RecognitionResult.RowLocations[1] - RecognitionResult.HeaderWords.Max(w => w.Area.Bottom));
            }
            else
            {
                row_distances.Add(0);
            }

            if (RecognitionResult.RowLocations.Count > 2)
            {
                // Store line gaps offset from the first row
                row_distances.AddRange(Enumerable.Range(2, RecognitionResult.RowLocations.Count - 2).Select(i => RecognitionResult.RowLocations[i] - RecognitionResult.RowLocations[1]));
            }

            InputDocument.RowDistances = row_distances;
        }

        // Column only has static data
        public bool UnmapColumn(TableColumnIndex column_index)
        {
            try
            {
                // A column without an output position cannot be unmapped.
                if (_columnDetails[column_index.Value].OutputPosition == -1)
                    return false;

                // Update column configuration to reflect the new header and data, without the OCR text
                var new_details = new GridProcessingColumn(-1, _kfiField, _parentDocument.SourceType);
                // The output position moves to a new static column detail, and the original column
                // keeps only its input role.
                new_details.OutputPosition = _columnDetails[column_index.Value].OutputPosition;
                _columnDetails[column_index.Value].OutputPosition = -1;

                // When column_index is an input column, the static column goes in after the input
                // columns, so the index stays valid for the steps below.
                int new_static_column_index = ReInsertOutputColumn(new_details);

                ApplyActionToColumn(column_index, ClearCellErrors);
                ApplyActionToColumn(column_index, ClearComputedCellFlag);

                AlertValueChangedTypes = CellValueSourceTypes.Any;
                ApplyActionToColumn(column_index, RefreshCellOcrText);

                AlertValueChangedTypes = CellValueSourceTypes.ComputedText;
                ApplyActionToGrid(ResetComputedValue);

                // Without an output document no static column is made; the column has still been
                // unmapped and refreshed, but no update pass runs.
                if (new_static_column_index == -1)
                {
                    return false;
                }
                return ApplyPendingUpdates();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Swaps the output positions of two columns, for example when an input column is dragged
        /// onto a static one; at least one must be mapped. A column that reports IsUnmapped after
        /// the swap is removed, the mapping is rebuilt, errors are cleared on the rest, input
        /// columns reload OCR, and computed values are reset across the grid after a removal or
        /// only in the two columns otherwise.
        /// </summary>
        public bool UpdateColumnMapping(TableColumnIndex source_column_index, TableColumnIndex target_column_index)
        {
            try
            {
                // Allow source selections to be dragged to the static text columns
                var source_column_details = _columnDetails[source_column_index.Value];
                var target_column_details = _columnDetails[target_column_index.Value];
                if (!source_column_details.IsOutput && !target_column_details.IsOutput)
                {
                    return false;
                }

                // Update column configuration to reflect the new header and data, without the OCR text
                (source_column_details.OutputPosition, target_column_details.OutputPosition) = (target_column_details.OutputPosition, source_column_details.OutputPosition);

                // Can't update the numbering of the static column position until the OCR ones have been updated, so track for later
                var remove_processing_column_index = new TableColumnIndex(-1);
                if (source_column_details.IsUnmapped)
                {
                    remove_processing_column_index = source_column_index;
                }
                else if (target_column_details.IsUnmapped)
                {
                    remove_processing_column_index = target_column_index;
                }

                // If we are not updating an OCR column, then the extracted columns array will need to refresh again outside of the positions
                if (remove_processing_column_index.Value > -1)
                {
                    RemoveProcessingColumn(remove_processing_column_index);
                }

                AlertValueChangedTypes = CellValueSourceTypes.None; // For refresh
                UpdateOutputColumnDetails();

                AlertValueChangedTypes = CellValueSourceTypes.Any;
                // Every extracted column may be changed when unmapping, these are targeted updates for just the swapped columns
                if (!source_column_details.IsUnmapped)
                {
                    ApplyActionToColumn(source_column_index, ClearCellErrors);
                }
                if (!target_column_details.IsUnmapped)
                {
                    ApplyActionToColumn(target_column_index, ClearCellErrors);
                }

                // Check if the move also involves an OCR cell that was holding unmapped text. The cell names may also change, even if an unmapped column didn't move.
                if (source_column_details.IsInput)
                {
                    ApplyActionToColumn(source_column_index, ClearComputedCellFlag);
                    ApplyActionToColumn(source_column_index, RefreshCellOcrText);
                }
                if (target_column_details.IsInput)
                {
                    ApplyActionToColumn(target_column_index, ClearComputedCellFlag);
                    ApplyActionToColumn(target_column_index, RefreshCellOcrText);
                }

                // May be no change in calculations
                if (remove_processing_column_index.Value > -1)
                {
                    ApplyActionToGrid(ResetComputedValue);
                }
                else
                {
                    if (source_column_details.IsOutput)
                    {
                        ApplyActionToColumn(source_column_index, ResetComputedValue);
                    }
                    if (target_column_details.IsOutput)
                    {
                        ApplyActionToColumn(target_column_index, ResetComputedValue);
                    }
                    ApplyActionToGrid(SetComputeCellUpdateWhenEmptyOcr);
                }

                AlertValueChangedTypes = CellValueSourceTypes.ComputedText;

                return ApplyPendingUpdates();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Moves one column line by x_offset and one row line by y_offset, where index -1 or offset
        /// 0 skips that axis, then reloads OCR text, clears empty-OCR output cells and runs an
        /// update pass. Returns whether a line moved, even when the refresh afterwards throws.
        /// </summary>
        public bool MoveGridLines(AnnotationColumnLineIndex column_line_index, int x_offset, AnnotationRowLineIndex row_line_index, int y_offset)
        {
            bool moved = false;
            try
            {
                if (column_line_index.Value > -1 && x_offset != 0)
                {
                    RecognitionResult!.ColumnLocations[column_line_index.Value] += x_offset;
                    RecognitionResult.MovedSavedColumns = true;
                    moved = true;
                }

                if (row_line_index.Value > -1 && y_offset != 0)
                {
                    moved = true;
                    RecognitionResult!.MovedSavedRows = RecognitionResult.UsingSavedRows; // No change if the user manually added rows before this phase
                    RecognitionResult.RowLocations[row_line_index.Value] += y_offset;
                }

                if (moved)
                {
                    RecognitionResult!.RefreshCellContents(true);

                    AlertValueChangedTypes = CellValueSourceTypes.Any; // Ignore suppression when refreshing from Annotation
                    RefreshGridOcrText();

                    ApplyActionToGrid(SetComputeCellUpdateWhenEmptyOcr);

                    AlertValueChangedTypes = CellValueSourceTypes.ComputedText; // Reset for normal calculations
                    ApplyPendingUpdates();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return moved;
        }

        /// <summary>
        /// Replaces every column line and re-reads the recognition cell contents, without touching
        /// table cells or running updates.
        /// </summary>
        public bool UpdateAllColumnLocations(IList<int> column_locations)
        {
            try
            {
                RecognitionResult!.ColumnLocations = column_locations.ToList();
                RecognitionResult.RefreshCellContents(true);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        #region ChangeEvents
        /// <summary>
        /// These helpers raise the structural events; nothing runs while no handler is attached.
        /// </summary>
        private void OnColumnDeleted(TableColumnIndex column_index)
        {
            ColumnDeleted?.Invoke(this, new(column_index));
        }

        private void OnColumnInserted(TableColumnIndex column_index)
        {
            ColumnInserted?.Invoke(this, new(column_index));
        }

        private void OnRowDeleted(TableRowIndex row_index)
        {
            RowDeleted?.Invoke(this, new(row_index));
        }

        private void OnRowInserted(TableRowIndex row_index)
        {
            RowInserted?.Invoke(this, new(row_index));
        }

        private void OnGridCleared()
        {
            GridCleared?.Invoke(this, new());
        }
        #endregion

        /// <summary>
        /// Removes the column's cell from every row and its detail, keeping rows and details
        /// aligned; the output mapping is not touched here, so callers rebuild it with
        /// UpdateOutputColumnDetails.
        /// </summary>
        private bool RemoveProcessingColumn(TableColumnIndex column_index)
        {
            try
            {
                for (int i = 0; i < RowCount; i++)
                {
                    _tableRows[i].Cells.RemoveAt(column_index.Value);
                }
                _columnDetails.RemoveAt(column_index.Value);

                OnColumnDeleted(column_index);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            return false;
        }

        public List<string> ConvertToUserReadablePositions(List<TableCellPosition> positions, TableRowIndex first_row_index)
        {
            return positions.Select(position => ConvertToUserReadablePosition(position, first_row_index)).ToList();
        }

        /// <summary>
        /// Builds a label such as ['Qty', row 4]: the row number counts from first_row_index and
        /// leaves out ignored rows above it. Example: table row 5, first_row_index 1 and one
        /// ignored row above give 5 + 1 - (1 + 1) = 4.
        /// </summary>
        internal string ConvertToUserReadablePosition(TableCellPosition position, TableRowIndex first_row_index)
        {
            int ignored_rows = _tableRows.Take(position.RowIndex.Value).Count(r => r.Ignore != IgnoredStates.None);
            return $"[{UserColumnName(position.ColumnIndex)}, row {position.RowIndex.Value + 1 - (first_row_index.Value + ignored_rows)}]";
        }

        /// <summary>
        /// Prefers the quoted input header, then the quoted output name with its 1-based column
        /// number, then column n.
        /// </summary>
        public string UserColumnName(TableColumnIndex column_index)
        {
            string name = OcrColumnHeader(column_index);
            if (!string.IsNullOrEmpty(name))
            {
                name = $"'{name}'";
            }
            else if (!string.IsNullOrEmpty(_columnDetails[column_index.Value].OutputColumn?.Name))
            {
                name = $"'{_columnDetails[column_index.Value].OutputColumn!.Name}' (column #{column_index.Value + 1})";
            }
            else
            {
                name = $"column {column_index.Value + 1}";
            }
            return name;
        }

        /// <summary>
        /// Position of InputDocument in the field's input documents, compared with ==, or -1 when
        /// none is set or it is not listed; the loop stops at the first match.
        /// </summary>
        internal int InputDocumentIndex()
        {
            var input_document = -1;
            if (InputDocument != null)
            {
                for (int i = 0; i < _kfiField.GridInputDocuments.Count && input_document < 0; i++)
                {
                    if (InputDocument == _kfiField.GridInputDocuments[i])
                    {
                        input_document = i;
                    }
                }
            }
            return input_document;
        }

        internal int OutputDocumentIndex()
        {
            var output_document = -1;
            if (OutputDocument != null)
            {
                for (int i = 0; i < _kfiField.GridOutputDocuments.Count && output_document < 0; i++)
                {
                    if (OutputDocument == _kfiField.GridOutputDocuments[i])
                    {
                        output_document = i;
                    }
                }
            }
            return output_document;
        }

        /// <summary>
        /// Asks OrphanRowMerger for annotation rows and deletes them through DeleteRows, which
        /// moves their user edits into the row above. A null answer gives false, an empty one true
        /// without changes.
        /// </summary>
        public bool MergeOrphanRows()
        {
            try
            {
                var annotation_rows = OrphanRowMerger.OrphanRows(RecognitionResult!, InputDocument, _logger);
                if (annotation_rows == null)
                {
                    return false;
                }
                if (annotation_rows.Count == 0)
                {
                    return true; // No orphan rows
                }
                return DeleteRows(annotation_rows);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            return false;
        }

        /// <summary>
        /// Totals the column over rows that will be output; text that does not parse as an integer
        /// adds nothing.
        /// </summary>
        internal int SumIntegerColumn(TableColumnIndex column_index)
        {
            var sum = 0;

            foreach (var row_index in DataRowIndexes())
            {
                if (RowWillBeOutput(row_index))
                {
                    var position = new TableCellPosition(column_index, row_index);
                    if (int.TryParse(Cell(position)!.Text, out int i))
                    {
                        sum += i;
                    }
                }
            }
            return sum;
        }

        /// <summary>
        /// Currency text is normalised by CurrencyFormatter for the given decimal places before
        /// parsing; unparsable text adds nothing.
        /// </summary>
        internal decimal SumCurrencyColumn(TableColumnIndex column_index, int decimal_places)
        {
            var sum = 0.00m;

            foreach (var row_index in DataRowIndexes())
            {
                if (RowWillBeOutput(row_index))
                {
                    var position = new TableCellPosition(column_index, row_index);
                    sum += decimal.TryParse(CurrencyFormatter.ToDecimalString(Cell(position)!.Text, decimal_places), out decimal d) ? d : 0.00m;
                }
            }
            return sum;
        }

        internal decimal SumDecimalColumn(TableColumnIndex column_index)
        {
            var sum = 0.00m;

            foreach (var row_index in DataRowIndexes())
            {
                if (RowWillBeOutput(row_index))
                {
                    var position = new TableCellPosition(column_index, row_index);
                    sum += decimal.TryParse(Cell(position)!.Text, out decimal i) ? i : 0.00m;
                }
            }
            return sum;
        }

        /// <summary>
        /// Expands the recognition grid lines when an OCR grid exists; always returns true.
        /// </summary>
        public bool PrepareForDisplay()
        {
            if (FoundOcrGrid)
            {
                RecognitionResult.ExpandGridLines();
            }
            return true;
        }

        /// <summary>
        /// Table rows are OCR rows minus _ocrRowOffset, so without a recognised header OCR row 0
        /// becomes table row 1, below the blank header; negative indexes pass through unchanged.
        /// </summary>
        internal TableRowIndex ConvertOcrToTableRow(OcrRowIndex ocr_row)
        {
            if (ocr_row.Value > -1 && _ocrRowOffset != 0)
            {
                return new TableRowIndex(ocr_row.Value - _ocrRowOffset);
            }
            return new TableRowIndex(ocr_row.Value);
        }

        internal TableColumnIndex ConvertOcrToTableColumn(OcrColumnIndex ocr_column)
        {
            // No offset in table columns
            return new TableColumnIndex(ocr_column.Value);
        }

        internal TableCellPosition ConvertOcrToTablePosition(OcrCellPosition ocr_position)
        {
            return new TableCellPosition(ConvertOcrToTableColumn(ocr_position.ColumnIndex), ConvertOcrToTableRow(ocr_position.RowIndex));
        }

        /// <summary>
        /// The inverse: without a recognised header table row 1 becomes OCR row 0 and table row 0
        /// becomes -1, meaning no OCR row.
        /// </summary>
        internal OcrRowIndex ConvertTableToOcrRow(TableRowIndex table_row)
        {
            if (table_row.Value > -1 && _ocrRowOffset != 0)
            {
                return new OcrRowIndex(table_row.Value + _ocrRowOffset);
            }
            return new OcrRowIndex(table_row.Value);
        }

        public OcrColumnIndex ConvertTableToOcrColumn(TableColumnIndex table_column)
        {
            // No offset in table columns
            return new OcrColumnIndex(table_column.Value);
        }

        internal OcrCellPosition ConvertTableToOcrPosition(TableCellPosition table_position)
        {
            return new OcrCellPosition(ConvertTableToOcrColumn(table_position.ColumnIndex), ConvertTableToOcrRow(table_position.RowIndex));
        }

        /// <summary>
        /// Annotation row lines and annotation grid rows share one numbering.
        /// </summary>
        internal AnnotationGridRowIndex ConvertAnnotationRowLineToAnnotaionGridRow(AnnotationRowLineIndex annotation_row)
        {
            return new AnnotationGridRowIndex(annotation_row.Value);
        }

        public AnnotationRowLineIndex ConvertAnnotaionGridRowToAnnotationRowLine(AnnotationGridRowIndex annotation_line)
        {
            return new AnnotationRowLineIndex(annotation_line.Value);
        }

        internal AnnotationGridColumnIndex ConvertAnnotationColumnLineToAnnotaionGridColumn(AnnotationColumnLineIndex annotation_column)
        {
            return new AnnotationGridColumnIndex(annotation_column.Value);
        }

        internal AnnotationColumnLineIndex ConvertAnnotaionGridColumnToAnnotationColumnLine(AnnotationGridColumnIndex annotation_line)
        {
            return new AnnotationColumnLineIndex(annotation_line.Value);
        }

        internal AnnotationColumnLineIndex ConvertTableToAnnotationColumnLine(TableColumnIndex table_column)
        {
            return new AnnotationColumnLineIndex(ConvertTableToAnnotationGridColumn(table_column).Value);
        }

        public AnnotationColumnLineIndex ConvertDataGridToAnnotationColumnLine(DataGridColumnIndex datagrid_column)
        {
            return ConvertTableToAnnotationColumnLine(ConvertDataGridToTableColumn(datagrid_column));
        }

        /// <summary>
        /// Annotation grid rows follow OCR numbering, so the same header offset applies.
        /// </summary>
        public TableRowIndex ConvertAnnotationGridToTableRow(AnnotationGridRowIndex annotation_row)
        {
            if (annotation_row.Value > -1 && _ocrRowOffset != 0)
            {
                return new TableRowIndex(annotation_row.Value - _ocrRowOffset);
            }
            return new TableRowIndex(annotation_row.Value);
        }

        public TableColumnIndex ConvertAnnotationGridToTableColumn(AnnotationGridColumnIndex annotation_column)
        {
            return new TableColumnIndex(annotation_column.Value);
        }

        public TableCellPosition ConvertAnnotationGridToTablePosition(AnnotationCellPosition annotation_position)
        {
            return new TableCellPosition(ConvertAnnotationGridToTableColumn(annotation_position.ColumnIndex), ConvertAnnotationGridToTableRow(annotation_position.RowIndex));
        }

        public AnnotationCellPosition ConvertTableToAnnotationGridPosition(TableCellPosition table_position)
        {
            return new AnnotationCellPosition(ConvertTableToAnnotationGridColumn(table_position.ColumnIndex), ConvertTableToAnnotationGridRow(table_position.RowIndex));
        }

        public TableRowIndex ConvertAnnotationRowLineToTableRow(AnnotationRowLineIndex annotation_line)
        {
            return ConvertAnnotationGridToTableRow(ConvertAnnotationRowLineToAnnotaionGridRow(annotation_line));
        }

        /// <summary>
        /// Converts a column line to a table column through the annotation grid column, with no
        /// offset.
        /// </summary>
        public TableColumnIndex ConvertAnnotationColumnLineToTableRow(AnnotationColumnLineIndex annotation_line)
        {
            return ConvertAnnotationGridToTableColumn(ConvertAnnotationColumnLineToAnnotaionGridColumn(annotation_line));
        }

        public AnnotationGridRowIndex ConvertTableToAnnotationGridRow(TableRowIndex table_row)
        {
            if (table_row.Value > -1 && _ocrRowOffset != 0)
            {
                return new AnnotationGridRowIndex(table_row.Value + _ocrRowOffset);
            }
            return new AnnotationGridRowIndex(table_row.Value);
        }

        public AnnotationGridColumnIndex ConvertTableToAnnotationGridColumn(TableColumnIndex table_column)
        {
            return new AnnotationGridColumnIndex(table_column.Value);
        }

        public AnnotationRowLineIndex ConvertTableToAnnotationRowLine(TableRowIndex table_row)
        {
            return ConvertAnnotaionGridRowToAnnotationRowLine(ConvertTableToAnnotationGridRow(table_row));
        }

        /// <summary>
        /// Row 0 always holds the header and row 1 the first data row.
        /// </summary>
        public TableRowIndex HeaderRowIndex => new(0);

        public TableRowIndex FirstDataRowIndex => new(1);

        /// <summary>
        /// The data grid shows no header row, so data grid row 0 is table row 1; negative indexes
        /// pass through.
        /// </summary>
        public TableRowIndex ConvertDataGridToTableRow(DataGridRowIndex data_grid_row)
        {
            if (data_grid_row.Value > -1)
            {
                return new TableRowIndex(data_grid_row.Value + 1);
            }
            return new TableRowIndex(data_grid_row.Value);
        }

        public DataGridRowIndex ConvertTableToDataGridRow(TableRowIndex table_row)
        {
            if (table_row.Value > -1)
            {
                return new DataGridRowIndex(table_row.Value - 1);
            }
            return new DataGridRowIndex(table_row.Value);
        }

        /// <summary>
        /// Data grid columns are shifted by the parent's DataGridViewColumnsToSkip, so with 2
        /// skipped, table column 0 is data grid column 2.
        /// </summary>
        public DataGridColumnIndex ConvertTableToDataGridColumn(TableColumnIndex table_column)
        {
            if (table_column.Value > -1)
            {
                return new DataGridColumnIndex(table_column.Value + _parentDocument.DataGridViewColumnsToSkip);
            }
            return new DataGridColumnIndex(table_column.Value);
        }

        public TableColumnIndex ConvertDataGridToTableColumn(DataGridColumnIndex datagrid_column)
        {
            if (datagrid_column.Value > -1)
            {
                return new TableColumnIndex(datagrid_column.Value - _parentDocument.DataGridViewColumnsToSkip);
            }
            return new TableColumnIndex(datagrid_column.Value);
        }

        public DataGridCellPosition ConvertTableToDataGridPosition(TableCellPosition table_position)
        {
            return new DataGridCellPosition(ConvertTableToDataGridColumn(table_position.ColumnIndex), ConvertTableToDataGridRow(table_position.RowIndex));
        }

        public TableCellPosition ConvertDataGridToTablePosition(DataGridCellPosition datagrid_position)
        {
            return new TableCellPosition(ConvertDataGridToTableColumn(datagrid_position.ColumnIndex), ConvertDataGridToTableRow(datagrid_position.RowIndex));
        }

        /// <summary>
        /// The getter defaults to true without recognition results. The setter changes the OCR row
        /// offset at once and, when the recognised header state differs, reshapes rows: turning the
        /// header on drops table row 1, whose OCR line becomes the header at row 0, and turning it
        /// off inserts a data row at 1 that takes over the former header line.
        /// </summary>
        public bool HasHeader
        {
            get
            {
                return RecognitionResult?.HasHeader ?? true;
            }
            set
            {
                try
                {
                    _ocrRowOffset = value ? 0 : -1;

                    if (RecognitionResult!.HasHeader != value)
                    {
                        RecognitionResult.HasHeader = value;

                        TableRowIndex ocr_header_row = HeaderRowIndex;
                        TableRowIndex first_data_row = FirstDataRowIndex;

                        // Turning the header on only reshapes rows and refreshes text; unlike the
                        // other branch it runs no update pass.
                        if (RecognitionResult.HasHeader)
                        {
                            if (_tableRows.Count > 1)
                            {
                                // We only need to remove the first row, as the grid will be rebuilt on a document change
                                _tableRows.RemoveAt(1);
                                OnRowDeleted(first_data_row);

                                // With an input document the header text comes from its column
                                // names, so only grids without one reload OCR into the header
                                // cells.
                                if (InputDocument == null)
                                {
                                    // Drop user values in the new OCR header cell
                                    AlertValueChangedTypes = CellValueSourceTypes.Any;

                                    ApplyActionToRange(
                                        new(0),
                                        new(OcrColumnsCount - 1),
                                        ocr_header_row,
                                        ocr_header_row,
                                        RefreshCellOcrText);

                                    AlertValueChangedTypes = CellValueSourceTypes.ComputedText;
                                }

                                // Detect any spans
                                ResetLineNumberPlaceholderCells(first_data_row);
                            }
                        }
                        else
                        {
                            // A blank row goes in at 1 and is then filled from the former header
                            // line by the forced OCR refresh below.
                            _tableRows.Insert(first_data_row.Value, GenerateBlankRow(first_data_row));
                            OnRowInserted(first_data_row);

                            // Drop user values in the old OCR header cell
                            AlertValueChangedTypes = CellValueSourceTypes.Any;

                            // Header will only exist when there is no document change, if there is, then InputDocument will not be null
                            if (InputDocument == null)
                            {
                                ApplyActionToRange(
                                    new(0),
                                    new(OcrColumnsCount - 1),
                                    ocr_header_row,
                                    ocr_header_row,
                                    ClearOcrHeader);
                            }

                            // Must run at same time as clearer above
                            ApplyActionToRange(
                                new(0),
                                new(OcrColumnsCount - 1),
                                first_data_row,
                                first_data_row,
                                ForcedRefreshCellOcrText);

                            // Extract static columns
                            AlertValueChangedTypes = CellValueSourceTypes.ComputedText; // Reset for normal calculations
                            ApplyActionToRange(new(0), new(ColumnCount - 1), first_data_row, first_data_row, ResetComputedValue);

                            // Line-number columns are reset from row 2, as row 1 was reset just
                            // above.
                            ResetLineNumberPlaceholderCells(new(2));

                            ApplyPendingUpdates(); // After choosing to set a header
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);
                }
            }
        }

        internal IEnumerable<TableRowIndex> AllRowIndexes()
        {
            return Enumerable.Range(0, RowCount).Select(i => new TableRowIndex(i));
        }

        /// <summary>
        /// Every row after the header, excluded and ignored rows included; callers filter with
        /// RowWillBeOutput or RowIgnored.
        /// </summary>
        public IEnumerable<TableRowIndex> DataRowIndexes()
        {
            return AllRowIndexes().Skip(1);
        }

        /// <summary>
        /// Makes a table for another document: MemberwiseClone copies every field, then rows,
        /// column details, processing order and both result sets are replaced with copies, and the
        /// copied cells report to the copy's own handler. Fields not replaced here, such as
        /// OutputColumnIndexes and the documents, refer to the same objects as the original, and
        /// the copy starts with the original's event subscribers.
        /// </summary>
        internal GridProcessingTable Copy(GridDocument new_parent_document, PlaceholderReplacer new_placeholder_replacer)
        {
            var table_copy = (GridProcessingTable)MemberwiseClone();

            table_copy._tableRows = _tableRows?.Select(row => row.Copy(table_copy.OnCellValueChanged)).ToList();
            table_copy._columnDetails = _columnDetails?.Select(column => column.Copy()).ToList();
            table_copy._processingOrder = _processingOrder?.ToList();
            table_copy.PlaceholderReplacer = new_placeholder_replacer;
            table_copy.RecognitionResult = RecognitionResult?.Clone();
            table_copy.QueryResults = QueryResults?.Copy(); // Shared pointer likely to cause issues
            table_copy._parentDocument = new_parent_document;

            return table_copy;
        }

        /// <summary>
        /// Include is separate from ignoring; a row needs both to allow it before it is output.
        /// </summary>
        public bool GetRowInclude(TableRowIndex row_index)
        {
            return _tableRows[row_index.Value].Include;
        }

        /// <summary>
        /// Only stores the flag; no update pass runs, and UpdateCellValues skips excluded rows
        /// unless told otherwise.
        /// </summary>
        public void SetRowInclude(TableRowIndex row_index, bool include)
        {
            _tableRows[row_index.Value].Include = include;
        }

        /// <summary>
        /// Public form of the result column count: query results for data sources, recognition
        /// results otherwise, 0 when missing.
        /// </summary>
        public int DataColumnsCount
        {
            get
            {
                if (!LineItemsUtil.IsDataSource(_parentDocument.SourceType))
                {
                    return RecognitionResult?.ColumnCount ?? 0;
                }
                else
                {
                    return QueryResults?.ColumnCount ?? 0;
                }
            }
        }

        /// <summary>
        /// Builds a lookup factory around the given replacer, so SQL lookups resolve row
        /// placeholders through it.
        /// </summary>
        private IDataSourceLookupHandlerFactory CreateDataSourceLookupHandlerFactory(PlaceholderReplacer placeholder_replacer)
        {
            return new DataSourceLookupHandlerFactory(_connectorActionExecutorFactory, placeholder_replacer, _parentDocument.UIContext, _logger);
        }
    }
}
