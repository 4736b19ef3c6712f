/*
 * Tracks one line-item table that may span several pages, keeping one GridProcessingTable per page
 * slot (or one shared slot when rows come from SQL, XML or a connector) and combining those slots
 * for output, totals and validation. AcquirePossibleInputDocuments must run first to pick
 * candidate input templates and skip counts; callers then move through pages with MoveToPage or
 * MoveToNextPage and call ProcessPage on each. ProcessPage chooses the source type on the first
 * page and reuses it afterwards. A page's slot is CurrentPage minus InitialFirstPage, and Primary
 * is the slot at FirstPage, which supplies headers, output column indexes, formats and the input
 * document later pages must match. ApplyGridInfoToField folds OCR grid positions back into
 * template statistics, and Copy rebuilds the slots for a new page range.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Data;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Connectors.Commands;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Recognition;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Data.CsvDb;
using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.LineItems;
using PriraTor.LineItems.Placeholders;
using PriraTor.Placeholders;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.LineItems
{
    public partial class GridDocument : PriraTor.LineItems.IGridDocument
    {
        /// <summary>
        /// One entry per page slot, counted from InitialFirstPage, or only slot 0 when the source
        /// is data-backed. Entries can be null after ClearSecondaryGrids or when Copy copies a null
        /// slot. Readers such as Existing, PageHasBeenSearched and SecondaryMappingIsValid allow
        /// for null entries, and they rely on the list position matching the page offset.
        /// </summary>
        private List<GridProcessingTable> _gridProcessingTables;
        private readonly KfiConfiguration _kfi;
        private readonly KfiContext _kfiContext;
        private readonly KfiFieldConfiguration _kfiField;
        private readonly KfiFieldContext _fieldContext;
        /// <summary>
        /// Provides the full set of input document templates, which AcquirePossibleInputDocuments
        /// filters and OCR matching searches.
        /// </summary>
        private readonly IGridProfileManager _profileManager;
        /// <summary>
        /// Passed only to the XML lookup in ProcessPage, so it matters only when the source type
        /// resolves to Xml.
        /// </summary>
        private readonly string _importedXmlIndexFile;
        private readonly IIntegrationEvents _integrationEvents;
        private readonly ConnectorActionExecutorFactory _connectorActionExecutorFactory;
        private readonly IMemoryServices _memoryServices;
        private readonly ILogger _logger;

        /// <summary>
        /// When true, a failed match against a specific template in ProcessPage always ends in
        /// failure, even if the field allows a new map prompt.
        /// </summary>
        public bool IsHeadless { get; private set; }
        public ConnectorUIContext UIContext { get; set; }

        // imported_xml_index_file - when used to lookup the data from the xml index file directly rather than using this the results of the lookup to make the grid
        // placeholder_replacer e.g. empty or replacing placeholders on the source
        public GridDocument(int first_page, int page_count, string imported_xml_index_file, KfiContext kfi_context, KfiFieldContext field_context, IGridProfileManager profile_manager, PlaceholderReplacer placeholder_replacer, AppContext app_context,
            IIntegrationEvents integration_events, ConnectorActionExecutorFactory connector_action_executor_factory, ConnectorUIContext ui_context, bool is_headless, IMemoryServices memory_services, ILogger logger)
        {
            // kfi_context and field_context are dereferenced here without a null check, while
            // profile_manager and placeholder_replacer throw ArgumentNullException when null.
            _kfi = kfi_context.KfiConfiguration;
            _kfiContext = kfi_context;
            _kfiField = field_context.FieldConfiguration;
            _fieldContext = field_context;
            _profileManager = profile_manager ?? throw new ArgumentNullException(nameof(profile_manager));
            _integrationEvents = integration_events;
            _connectorActionExecutorFactory = connector_action_executor_factory;
            _memoryServices = memory_services;
            PlaceholderReplacer = placeholder_replacer ?? throw new ArgumentNullException(nameof(placeholder_replacer));
            AppContext = app_context;
            InitialFirstPage = first_page;
            FirstPage = first_page;
            // Inclusive last page. For example, first_page 3 with page_count 4 gives LastPage 6,
            // and page_count 1 makes LastPage equal to first_page.
            LastPage = first_page + (page_count - 1);
            CurrentPage = first_page;
            _importedXmlIndexFile = imported_xml_index_file;
            IsHeadless = is_headless;
            _logger = logger;
            UIContext = ui_context;
        }

        /// <summary>
        /// Builds a new factory on every call around the shared connector executor factory.
        /// ValidateColumn passes a cloned replacer so the column-total placeholder is seen only by
        /// its own query.
        /// </summary>
        private PriraTor.Core.Data.IDataSourceLookupHandlerFactory CreateDataSourceLookupHandlerFactory(PlaceholderReplacer placeholder_replacer)
        {
            return new PriraTor.Core.Integrations.Connectors.DataSourceLookupHandlerFactory(_connectorActionExecutorFactory, placeholder_replacer, UIContext, _logger);
        }

        private Func<PointRecognition> CreatePointRecognitionFactory(PlaceholderReplacer placeholder_replacer)
        {
            // The factory is deferred: each call of the returned delegate builds a fresh lookup
            // handler factory and a new PointRecognition, both bound to the replacer captured
            // here.
            return () =>
            {
               var data_source_lookup_handler_factory = this.CreateDataSourceLookupHandlerFactory(placeholder_replacer);
               return new PointRecognition(AppContext, data_source_lookup_handler_factory, _logger);
            };
        }

        #region Current Grid Processing State

        private int CurrentIndex
        {
            get
            {
                // Both page values start at -1 until the constructor sets them, so -1 marks a
                // document with no page window yet; Current, Primary and PageHasBeenSearched treat
                // -1 as no slot.
                if (CurrentPage < 0 || FirstPage < 0)
                {
                    return -1;
                }

                // Data-backed sources produce one table for the whole document, so every page maps
                // to slot 0.
                if (this.GridSharedAcrossPages)
                {
                    return 0;
                }

                // For example, InitialFirstPage 2 and CurrentPage 4 give slot 2.
                return CurrentPage - InitialFirstPage;
            }
        }


        // this is used to get the column titles and column count (the number of grids with the outputdocument) but will not change the formats or aggregation functions
        private int PrimaryIndex
        {
            get
            {
                if (CurrentPage < 0 || FirstPage < 0)
                {
                    return -1;
                }

                if (this.GridSharedAcrossPages)
                {
                    return 0;
                }

                // After start pages are skipped the primary slot moves forward. For example,
                // InitialFirstPage 1 and FirstPage 3 give slot 2, and slots 0 and 1 hold the empty
                // tables added by SkipStartPages.
                return FirstPage - InitialFirstPage;
            }
        }

        public int CurrentPage { get; private set; } = -1;

        // usually the first page but can change if there are 'page skips' defined before the initial page 
        internal int InitialFirstPage { get; private set; } = -1;

        public int FirstPage { get; private set; } = -1;

        // usually the last page but can change if there are 'page skips' defined before the last page 
        internal int LastPage { get; set; } = -1;

        /// <summary>
        /// Inclusive count: FirstPage 2 and LastPage 5 give 4. Copy uses it to cap how many slots
        /// the copied document keeps.
        /// </summary>
        internal int PageCount => LastPage - FirstPage + 1;

        /// <summary>
        /// Reaches 0 on the last page, which is what OnLastPage tests. MoveToPage never sets
        /// CurrentPage beyond LastPage, so it does not go negative through that path.
        /// </summary>
        public int RemainingPages => LastPage - CurrentPage;

        public GridSourceTypes SourceType { get; private set; }

        #endregion

        /// <summary>
        /// After this, Current and Primary both return null because every index is out of range.
        /// </summary>
        internal void Clear()
        {
            _gridProcessingTables.Clear();
        }

        /// <summary>
        /// Slots are set to null rather than removed, so the remaining slots keep their page
        /// offsets. The comparison is by reference to the table Primary returns; if Primary is
        /// null, every non-null slot is cleared.
        /// </summary>
        public void ClearSecondaryGrids()
        {
            for (int i = 0; i < _gridProcessingTables.Count; i++)
            {
                if (this.Primary != _gridProcessingTables[i])
                {
                    _gridProcessingTables[i] = null;
                }
            }
        }

        /// <summary>
        /// Only the index range is checked, so a slot nulled by ClearSecondaryGrids still counts as
        /// searched.
        /// </summary>
        public bool PageHasBeenSearched => this.CurrentIndex >= 0 && this.CurrentIndex < _gridProcessingTables.Count;
        public bool OnFirstPage => this.CurrentPage == FirstPage;

        public bool OnLastPage => this.RemainingPages == 0;

        /// <summary>
        /// Applies only to recognition sources, and it is false when there is no current table or
        /// recognition result.
        /// </summary>
        public bool MatchedLastPagePattern
        {
            get { return LineItemsUtil.IsRecognitionSource(this.SourceType) && (Current?.RecognitionResult?.MatchedLastPagePattern ?? false); }
        }

        /// <summary>
        /// Compares against InitialFirstPage, not FirstPage, so a caller can step back into pages
        /// that SkipStartPages or MoveToPage moved past.
        /// </summary>
        public bool CanMoveToPreviousPage => CurrentPage > InitialFirstPage;

        public bool MoveToPreviousPage()
        {
            // Returns false and leaves CurrentPage unchanged when the previous page is before
            // InitialFirstPage.
            return MoveToPage(CurrentPage - 1);
        }

        public bool MoveToNextPage()
        {
            // Returns false and leaves CurrentPage unchanged when already on LastPage.
            return MoveToPage(CurrentPage + 1);
        }

        internal void SkipStartPages(int pages_to_skip)
        {
            // FirstPage is computed from InitialFirstPage, not from the current FirstPage, so
            // calling this again with the same count does not skip further.
            FirstPage = InitialFirstPage + pages_to_skip;
            CurrentPage = FirstPage;

            // Pads the list with empty tables (no input document, results or query results) until
            // it holds pages_to_skip entries, so the first real page lands at slot pages_to_skip.
            // For example, skipping 2 pages adds slots 0 and 1 using PageAtIndex(0) and
            // PageAtIndex(1). A list that is already that long gains nothing.
            while (_gridProcessingTables.Count < pages_to_skip)
            {
                _gridProcessingTables.Add(new GridProcessingTable(this, null, null, null, _kfi, _kfiField, _profileManager, PlaceholderReplacer, _kfiContext.DocumentSummary.Pages.PageAtIndex(_gridProcessingTables.Count).PageReference, _integrationEvents, _connectorActionExecutorFactory, this.UIContext.OwnerWindow, this.UIContext.ItemProgressFactory, _logger));
            }
        }

        public bool MoveToPage(int page_number)
        {
            // The accepted range is InitialFirstPage to LastPage inclusive, so pages before
            // FirstPage can still be visited.
            if (page_number >= InitialFirstPage && page_number <= LastPage)
            {
                // if there is an existing mapping for the first page then don't move the page but if the document has page skipping after page 1 then yes we should always move the first page
                if (this.OnFirstPage)
                {
                    // The last test reads the current slot, so the first page must already have
                    // been processed before moving forward from it on a recognition source. For
                    // example, with FirstPage 1 and no OCR grid found on page 1, MoveToPage(2)
                    // sets FirstPage to 2. OnFirstPage then stays true, and ProcessPage treats
                    // page 2 as the first page.
                    if (page_number > FirstPage
                    && LineItemsUtil.IsRecognitionSource(this.SourceType)
                    && !_gridProcessingTables[CurrentIndex].FoundOcrGrid)
                    {
                        FirstPage = page_number;
                    }
                    else if (page_number < FirstPage)
                    {
                        // Moving to a page before FirstPage always makes that page the new first
                        // page. Primary and PrimaryIndex follow it.
                        FirstPage = page_number;
                    }
                }

                // Off the first page, FirstPage is not changed, so later moves keep the primary
                // slot fixed.
                CurrentPage = page_number;
                return true;
            }

            return false;
        }

        public string OutputText(string row_delimiter, string column_delimiter, bool output_headers, bool use_quoted_values)
        {
            // Rows come from OutputData, so aggregation and column padding have already been
            // applied before delimiters are joined.
            var output_data = this.OutputData();

            if (output_headers)
            {
                // Headers come from Primary and go in as row 0, ahead of every data row.
                output_data.InsertRow(0, OutputColumnHeaders());
            }

            if (use_quoted_values)
            {
                // Each cell is wrapped in double quotes before joining. For example, rows [a,b]
                // and [c,d] with row delimiter ';' and column delimiter ',' give "a","b";"c","d",
                // and without quoting they give a,b;c,d.
                return string.Join(row_delimiter, output_data.Rows.Select(r => string.Join(column_delimiter, r.SurroundWithQuotes("\""))));
            }

            return string.Join(row_delimiter, output_data.Rows.Select(r => string.Join(column_delimiter, r)));
        }

        internal List<string> OutputColumnHeaders()
        {
            // Returns an empty list, not null, when there is no primary table.
            return Primary?.OutputColumnHeaders() ?? new List<string>();
        }

        public Grid<string> OutputData()
        {
            // Concatenates the output rows of every non-null table that has rows, in slot order,
            // so rows from earlier pages come first.
            var data = new Grid<string>(Filled.SelectMany(table => table.OutputValues()));

            // some grid tables may have completely empty rows where one page has a grid but the next doesn't and therefore the primary grid in this doc might have more columns
            if (data.ColumnCount < (Primary?.OutputColumnCount ?? 0))
            {
                // Primary is non-null here because the condition can only hold when Primary
                // supplied a positive column count.
                data.AddColumns((Primary.OutputColumnCount - data.ColumnCount));
            }

            // Aggregation runs only when the primary output document requests it. On any exception
            // the warning is logged and the unaggregated rows are returned instead.
            if (Primary?.OutputDocument?.AggregateRows ?? false)
            {
                try
                {
                    var aggregator = new LineItemsOutputDataAggregator(Primary.OutputDocument);
                    return new Grid<string>(aggregator.Aggregate(data.Rows));
                }
                catch (Exception ex)
                {
                    _logger.LogWarning($"Unable to aggregate the {data.RowCount} LineItems rows due to error - {ex.Message}");
                }
            }

            return data;
        }

        //i.e. the tag entered in kfis or filter tag parameter of the line item script call - if nothing passed then all templates are available
        public string DocumentFilter { get; private set; }
        /// <summary>
        /// Empty until AcquirePossibleInputDocuments runs. ProcessPage on the first page reads this
        /// list, so that method must be called first.
        /// </summary>
        public List<GridInputDocumentConfiguration> PossibleInputDocuments { get; private set; } = new List<GridInputDocumentConfiguration>();
        //this will be true if document filter is populated (meaning we are looking for a particular type of LineItems table) and there is a mapping that matches that required filter
        public bool SpecificInputDocumentMatch { get; private set; }
        /// <summary>
        /// Both skip counts stay 0 unless a non-empty filter left at least one candidate.
        /// </summary>
        public int StartPagesToSkip { get; private set; }
        public int EndPagesToSkip { get; private set; }

        public void AcquirePossibleInputDocuments()
        {

            // filter is either the value entered in KFIS on the field or passed as a parameter of the line item script call e.g. processLineItemsFields( 0, template.tag )

            if (_kfiField.GridFilterMode == PriraTor.Configuration.Models.GridFilterSources.FilterName)
            {
                // The configured name can contain placeholders, and they are resolved against the
                // current replacer before matching.
                DocumentFilter = PlaceholderReplacer.Replace(_kfiField.GridInputDefaultName);

            }

            else if (_kfiField.GridFilterMode == PriraTor.Configuration.Models.GridFilterSources.FilterTag)
            {
                DocumentFilter = PlaceholderReplacer.Replace(_kfiField.GridDefaultFilterTag);
            }

            else
            {
                // With no filter mode, DocumentFilter is null, every template stays a candidate,
                // and SpecificInputDocumentMatch keeps whatever value it had.
                DocumentFilter = null;
            }

            // all templates available by default

            var possible_input_document_mappings = _profileManager.InputDocuments.ToList();

            if (!string.IsNullOrEmpty(DocumentFilter))
            {
                if (_kfiField.GridFilterMode == PriraTor.Configuration.Models.GridFilterSources.FilterName)
                {
                    // Matching uses current-culture case-insensitive comparison. Exactly one match
                    // makes the template specific; two templates with the same name leave the flag
                    // false.
                    possible_input_document_mappings = possible_input_document_mappings.Where(d => string.Equals(d.Name, DocumentFilter, StringComparison.CurrentCultureIgnoreCase)).ToList();
                    SpecificInputDocumentMatch = possible_input_document_mappings.Count == 1;
                }

                else if (_kfiField.GridFilterMode == PriraTor.Configuration.Models.GridFilterSources.FilterTag)
                {
                    possible_input_document_mappings = possible_input_document_mappings.Where(d => string.Equals(d.FilterTag, DocumentFilter, StringComparison.CurrentCultureIgnoreCase)).ToList();
                    // An unmatched tag sets the flag to false before the fallback below, so the
                    // templates without a tag are never treated as a specific match.
                    this.SpecificInputDocumentMatch = possible_input_document_mappings.Count == 1;

                    // if we have specified a filter tag but it doesn't match any then allow any mappings that don't have a tag specified
                    if (possible_input_document_mappings.Count == 0)
                    {
                        // The fallback re-reads the profile manager and takes only templates whose
                        // FilterTag is null or empty.
                        possible_input_document_mappings = this._profileManager.InputDocuments.Where(d => string.IsNullOrEmpty(d.FilterTag)).ToList();
                    }
                }
            }

            if (!string.IsNullOrEmpty(DocumentFilter) && possible_input_document_mappings.Count > 0)
            {
                // The minimum across candidates is used, so no candidate has more pages skipped
                // than it defines. For example, candidates skipping 1 and 3 start pages give
                // StartPagesToSkip 1.
                StartPagesToSkip = possible_input_document_mappings.Min(id => id.SkipStartPages);
                EndPagesToSkip = possible_input_document_mappings.Min(id => id.SkipEndPages);
            }

            else
            {
                // With no filter, the skip counts reset to 0 even if the templates define skips.
                StartPagesToSkip = 0;
                EndPagesToSkip = 0;
            }

            this.PossibleInputDocuments = possible_input_document_mappings;
        }

        public void ProcessPage(IWrappedWindowReference owner_window, Rectangle user_defined_zone = default)
        {
            // Stays None only if neither branch below runs. Each branch sets a page position
            // before OCR is called.
            var file_page_position = GridPagePositions.None;
            List<GridInputDocumentConfiguration> possible_mappings = null;
            GridInputDocumentConfiguration document_to_process = null;
            // Seeded from the match found by AcquirePossibleInputDocuments; the first-page branch
            // can also set it through the single-template shortcut.
            var found_matching_document_config = this.SpecificInputDocumentMatch;

            //if we already have a document mapping for the first page of this grid and we're trying to process a later page (OnFirstPage == false) then exclude all mappings except the one used for the first page
            var source_type = GridSourceTypes.OcrPoints;

            if (OnFirstPage)
            {
                // On the first page every candidate from AcquirePossibleInputDocuments is
                // considered, and the source type chosen here is stored in SourceType for later
                // pages.
                possible_mappings = this.PossibleInputDocuments;
                file_page_position = GridPagePositions.First;

                //if we don't have a mapping to use for this grid then use OCR to try find the mapping that fits best
                if (!found_matching_document_config && possible_mappings.Count == 1 && !_kfiField.GridShowNewMapPrompt)
                {
                    // automatically limit grid searching to the only existing table if there is only 1
                    switch (possible_mappings.First().GridType)
                    {
                        // Only one candidate and no prompt allowed, so the template's GridType
                        // fixes the source. Sql, Xml, Csv and Custom also mark the match as
                        // specific.
                        case PriraTor.Configuration.Models.GridTypes.Sql:
                            source_type = GridSourceTypes.Data;
                            this.SpecificInputDocumentMatch = true;
                            break;
                        case PriraTor.Configuration.Models.GridTypes.Xml:
                            source_type = GridSourceTypes.Xml;
                            this.SpecificInputDocumentMatch = true;
                            break;
                        case PriraTor.Configuration.Models.GridTypes.Csv:
                        case PriraTor.Configuration.Models.GridTypes.Custom:
                            source_type = GridSourceTypes.Connector;
                            this.SpecificInputDocumentMatch = true;
                            break;
                        case PriraTor.Configuration.Models.GridTypes.Page:
                            // Page and unknown grid types leave the match flag unset, so this
                            // single candidate is still passed to OCR matching as one possibility.
                            source_type = GridSourceTypes.Page;
                            break;
                        default:
                            source_type = GridSourceTypes.OcrPoints;
                            break;
                    }

                    // Copies the flag, which only the data-backed cases above set. Page and OCR
                    // templates therefore still go through matching.
                    found_matching_document_config = this.SpecificInputDocumentMatch;
                }

                else if (LineItemsUtil.IsBasicMode(_kfiField, _logger))
                {
                    // Basic mode is checked only when the single-template shortcut did not apply.
                    source_type = GridSourceTypes.Basic;
                }

                if (found_matching_document_config)
                {
                    // With a specific match the first candidate is used. When the match came from
                    // AcquirePossibleInputDocuments the list holds exactly one item, or the
                    // untagged templates after a tag miss.
                    document_to_process = possible_mappings.First();

                    // as previously determined from the documents TableType
                    switch (document_to_process.GridType)
                    {
                        // Maps the template's GridType again. Types not listed keep the source
                        // type chosen above, such as OcrPoints or Basic.
                        case PriraTor.Configuration.Models.GridTypes.Sql:
                            source_type = GridSourceTypes.Data;
                            break;
                        case PriraTor.Configuration.Models.GridTypes.Xml:
                            source_type = GridSourceTypes.Xml;
                            break;
                        case PriraTor.Configuration.Models.GridTypes.Csv:
                        case PriraTor.Configuration.Models.GridTypes.Custom:
                            source_type = GridSourceTypes.Connector;
                            break;
                        case PriraTor.Configuration.Models.GridTypes.Page:
                            source_type = GridSourceTypes.Page;
                            break;
                    }
                }

                // SourceType is written only here, so every later page and GridSharedAcrossPages
                // use the first page's decision.
                SourceType = source_type;
            }
            else
            {
                // Later pages may use only the primary template, so Primary must exist; it is
                // dereferenced without a check.
                possible_mappings = new List<GridInputDocumentConfiguration> { Primary.InputDocument };
                document_to_process = Primary.InputDocument;
                found_matching_document_config = true;

                if (OnLastPage)
                {
                    // The final page is passed Last alone, while any page between first and last
                    // is passed the combined Middle | Last flags.
                    file_page_position = GridPagePositions.Last;
                }
                else
                {
                    file_page_position = GridPagePositions.Middle | GridPagePositions.Last;
                }

                // Reuses the first page's source type, so a document that started as data-backed
                // never switches to OCR on later pages.
                source_type = this.SourceType;
            }

            // Nearest non-null slot before the current one. For example, slots [A, null, B] with
            // CurrentIndex 3 give B, and CurrentIndex 2 gives A. On the first slot it is null.
            var previous_processing_table = this._gridProcessingTables.Take(CurrentIndex).LastOrDefault(t => t != null);

            bool result = false;
            GridRecognitionResults results = null;
            GridQueryResults query_results = null;

            if (source_type == GridSourceTypes.Data)
            {
                // SQL rows fill query_results, and the recognition results stay null.
                var data_source_lookup_handler_factory = this.CreateDataSourceLookupHandlerFactory(PlaceholderReplacer);
                result = LineItemsUtil.GetGridDetailsUsingSql(document_to_process, 
                    data_source_lookup_handler_factory, 
                    PlaceholderReplacer, _logger, out query_results);
            }

            else if (source_type == GridSourceTypes.Xml)
            {
                //only one document can have data not one per page
                result = LineItemsUtil.GetGridDetailsUsingXml(document_to_process, _importedXmlIndexFile, PlaceholderReplacer, out query_results, _logger);
            }

            else if (source_type == GridSourceTypes.Connector)
            {
                //only one document can have data not one per page
                result = LineItemsUtil.GetGridDetailsUsingConnector(AppContext, _kfi, document_to_process, _connectorActionExecutorFactory, PlaceholderReplacer, UIContext, out query_results, _logger);
            }

            //OCR GRID / SINGLE PAGE GRID / Unknown
            else
            {
                // With no candidates, no new map prompt and no Basic mode, OCR is skipped and the
                // page fails with a warning.
                if (possible_mappings.Any() == false && !_kfiField.GridShowNewMapPrompt && source_type != GridSourceTypes.Basic)
                {
                    _logger.LogWarning("There are no input document templates available to match this document and the configuration disallows template creation during processing");
                    result = false;
                }

                else
                {
                    // OCR receives the header keywords, the confidence threshold, the candidates,
                    // the page position and the previous table. It fills results.
                    var point_recognition_factory = this.CreatePointRecognitionFactory(PlaceholderReplacer);

                    //OCR
                    result = LineItemsUtil.GetGridDetailsUsingOcr(CurrentPage, out results, _kfiField.GridHeaderKeywordsOrDefault().ToArray(), _kfiField.OcrConfidenceThreshold, _kfiContext, _fieldContext, _profileManager, user_defined_zone, possible_mappings, found_matching_document_config, AppContext, file_page_position, previous_processing_table, point_recognition_factory, _memoryServices, _logger);

                    // Without a preselected template, the template OCR matched is looked up in the
                    // profile manager by its document link.
                    if (!found_matching_document_config && results != null && !results.MatchedInputDocument.isEmpty)
                    {
                        document_to_process = _profileManager.InputDocuments.FindItem(results.MatchedInputDocument.DocumentLink, _logger);
                    }
                }         

                // Applies only to later pages searched without a user-drawn zone. There an empty
                // match fails the page instead of treating another region as the table.
                if (found_matching_document_config && user_defined_zone.IsEmpty && source_type != GridSourceTypes.Basic && !OnFirstPage)
                {
                    // if we're trying to find a match that is defined to search for a specific type of table then by no means move the OCR zone to attempt to find a table in the mid/last pages
                    if (results?.MatchedInputDocument.isEmpty == true)
                    {
                        result = false;
                    }
                }

                // if we're trying to find a specific doc type then we must find a match
                if ((found_matching_document_config && source_type != GridSourceTypes.Basic) && result && results?.MatchedInputDocument.isEmpty != false)
                {
                    // Reached when a specific template was expected and OCR returned success but
                    // no matched document, or no results at all, since a null results also passes
                    // the != false test. The template is dropped from the stored table.
                    _logger.LogInformation("Unable to match input template '" + document_to_process?.Name + "' to this document");
                    document_to_process = null;

                    if (!_kfiField.GridShowNewMapPrompt || IsHeadless)
                    {
                        // Success survives only when the new map prompt is enabled and the
                        // document is not headless; otherwise the page fails.
                        result = false;
                    }
                }
            }

            // Pads with empty tables that carry the primary template and this call's query
            // results, so the processed table is appended at CurrentIndex. For example, Count 1
            // and CurrentIndex 3 add slots 1 and 2.
            while (CurrentIndex > _gridProcessingTables.Count)
            {
                _gridProcessingTables.Add(new GridProcessingTable(this, Primary?.InputDocument, null, query_results, _kfi, _kfiField, _profileManager, PlaceholderReplacer, _kfiContext.DocumentSummary.Pages.PageAtIndex(_gridProcessingTables.Count).PageReference, _integrationEvents, _connectorActionExecutorFactory, this.UIContext.OwnerWindow, this.UIContext.ItemProgressFactory, _logger));
            }

            if (result == false)
            {
                // A failed page keeps no recognition results, but any query results are still
                // attached to the stored table.
                results = null;
            }

            // CurrentPage - 1 converts the page number into the index passed to PageAtIndex.
            GridProcessingTable processed_grid = new GridProcessingTable(this, document_to_process, results, query_results, 
                _kfi, _kfiField, _profileManager, 
                PlaceholderReplacer, _kfiContext.DocumentSummary.Pages.PageAtIndex(CurrentPage - 1).PageReference,
                _integrationEvents, _connectorActionExecutorFactory, this.UIContext.OwnerWindow, this.UIContext.ItemProgressFactory, _logger);

            //set the processed grid at the right position in the array 
            if (CurrentIndex < _gridProcessingTables.Count)
            {
                // Reprocessing a page replaces its existing slot, including a placeholder added by
                // padding or SkipStartPages.
                _gridProcessingTables[CurrentIndex] = processed_grid;
            }

            else
            {
                _gridProcessingTables.Add(processed_grid);
            }

            if (processed_grid?.RecognitionResult?.IgnoreOcrData == true)
            {
                // When recognition asks to ignore OCR data, the table is filled through
                // AddManualRows instead.
                processed_grid.AddManualRows();
            }
        }

        #region Data Retrieval

        public GridProcessingTable Current
        {
            get
            {
                // Null covers both no page window (index -1) and a page that has not been
                // processed yet. A stored null slot is also returned as null.
                if (CurrentIndex < 0 || CurrentIndex > _gridProcessingTables.Count - 1)
                {
                    return null;
                }

                return _gridProcessingTables[CurrentIndex];
            }
        }
        public void EmptyCurrentTable()
        {
            // Does nothing when there is no current table, including when the current slot is
            // null.
            if (Current != null)
            {
                var current_grid = _gridProcessingTables[CurrentIndex];
                // Replaces the table with one that has no recognition results but keeps its input
                // document and query results, so the page stays mapped to the same template.
                _gridProcessingTables[CurrentIndex] = new GridProcessingTable(this, current_grid.InputDocument, null, current_grid.QueryResults, _kfi, _kfiField, _profileManager, PlaceholderReplacer, _kfiContext.DocumentSummary.Pages.PageAtIndex(CurrentPage - 1).PageReference, _integrationEvents, _connectorActionExecutorFactory, this.UIContext.OwnerWindow, this.UIContext.ItemProgressFactory, _logger);
            }
        }

        public GridProcessingTable Primary
        {
            get
            {
                // Returns null when no table has been stored at PrimaryIndex yet.
                if (CurrentIndex < 0 || PrimaryIndex >= _gridProcessingTables.Count)
                {
                    return null;
                }

                // The guard tests CurrentIndex but indexes with PrimaryIndex. Both are -1 in the
                // same cases, since both return -1 on the same page checks.
                return _gridProcessingTables[PrimaryIndex];
            }
        }

        PriraTor.LineItems.IGridProcessingTable PriraTor.LineItems.IGridDocument.Primary => Primary;

        /// <summary>
        /// Derived from SourceType, so it is false until the first page has been processed, and
        /// CurrentIndex and PrimaryIndex use page offsets until then.
        /// </summary>
        internal bool GridSharedAcrossPages => LineItemsUtil.IsDataSource(this.SourceType);

        /// <summary>
        /// Skips null slots; the slots kept are in page order.
        /// </summary>
        public IEnumerable<GridProcessingTable> Existing => _gridProcessingTables.Where((table) => table != null);

        /// <summary>
        /// Only tables with at least one row. Output, totals, row counts and validation all sum
        /// over this set.
        /// </summary>
        internal IEnumerable<GridProcessingTable> Filled => Existing.Where((table) => table.RowCount > 0);

        internal CsvDatabase Lookups => AppContext.Lookups;

        #endregion
        public PlaceholderReplacer PlaceholderReplacer { get; private set; }

        public AppContext AppContext { get; }

        public int DataGridViewColumnsToSkip
        {
            get;
            set;
        }

        #region Validation

        /// <summary>
        /// Primary must be non-null, because its output column indexes are read before any check.
        /// Each output column is validated against the totals of all filled tables.
        /// </summary>
        public List<GridColumnError> GetInvalidColumns()
        {
            List<GridColumnError> ret = new List<GridColumnError>(Primary.OutputColumnIndexes.Count);

            // validate columns to be output are valid on every row
            foreach (int output_column_index in this.Primary.OutputColumnIndexes)
            {
                string error_description;

                if (!ValidateColumn(new TableColumnIndex(output_column_index), out error_description))
                {
                    ret.Add(new GridColumnError(new TableColumnIndex(output_column_index), error_description));
                }
            }

            return ret;
        }

        private bool ValidateColumn(TableColumnIndex column_index, out string error_description)
        {
            // Every path that returns true leaves the description empty; only failed checks set
            // it.
            error_description = string.Empty;

            // Index -1 means no column and is treated as valid.
            if (column_index.Value == -1)
            {
                return true;
            }

            // no output column so can't be invalid
            if (Primary?.ColumnDetails(column_index).OutputColumn == null)
            {
                return true;
            }

            // None means no total check is configured for the column, so it passes.
            var total_type = Primary.ColumnDetails(column_index).OutputColumn.TotalValidationType;

            if (total_type == ColumnValidationTypes.None)
            {
                return true;
            }

            //gets either decimal places from currency format or null for other formats
            var data_format = Primary.ColumnDetails(column_index).OutputColumn.FormatType;
            var data_method = data_format.DataType;

            // A total check on a General, Text or Date column always fails with this message. Any
            // other non-numeric format passes through to the default branches below, which return
            // true.
            if (data_method == CellFormatTypes.General || data_method == CellFormatTypes.Text || data_method == CellFormatTypes.Date)
            {
                error_description = "Validating total failed as the output column is not set to a numeric validation type";
                return false;
            }

            List<GridProcessingTable> filled_grid_tables = this.Filled.ToList();

            switch (total_type)
            {
                case ColumnValidationTypes.Single:
                    // The expected text is placeholder-resolved, and an empty result disables the
                    // check.
                    var expected_total = PlaceholderReplacer.Replace(Primary.ColumnDetails(column_index).OutputColumn.TotalValidationText);

                    if (string.IsNullOrEmpty(expected_total))
                    {
                        return true;
                    }

                    switch (data_method)
                    {
                        case CellFormatTypes.Integer:
                            // Text that does not parse as the column's numeric type becomes 0. For
                            // example, column sums 40 and 60 against the text "95" fail, and the
                            // message reports an adjustment of -5 (95 - 100).
                            return ColumnTotalMatchesExpectedTotal(
                                column_total: filled_grid_tables.Sum(table => table.SumIntegerColumn(column_index)),
                                expected_total: Int32.TryParse(expected_total, out int temp_int) ? temp_int : 0,
                                difference: (d1, d2) => d1 - d2, out error_description);

                        case CellFormatTypes.Currency:
                            // Currency sums are taken per table at the format's decimal places
                            // before being added together.
                            int decimal_places = CurrencyCellFormat.ExtractDecimalPlacesOrDefault(data_format);

                            return ColumnTotalMatchesExpectedTotal(
                                column_total: filled_grid_tables.Sum(table => table.SumCurrencyColumn(column_index, decimal_places)),
                                expected_total: decimal.TryParse(expected_total, out decimal temp_dec) ? temp_dec : 0,
                                difference: (d1, d2) => d1 - d2, out error_description);

                        case CellFormatTypes.Decimal:
                            return ColumnTotalMatchesExpectedTotal(
                                column_total: filled_grid_tables.Sum(table => table.SumDecimalColumn(column_index)),
                                expected_total: decimal.TryParse(expected_total, out decimal temp_decimal) ? temp_decimal : 0,
                                difference: (d1, d2) => d1 - d2, out error_description);

                        default:
                            return true;
                    }

                case ColumnValidationTypes.ColumnQuery:
                    var query = Primary.ColumnDetails(column_index).OutputColumn.TotalValidationQuery;

                    if (string.IsNullOrWhiteSpace(query))
                    {
                        return true;
                    }

                    // The total is formatted with ToString in the current culture before it
                    // reaches the query.
                    string total = "";

                    switch (data_method)
                    {
                        case CellFormatTypes.Integer:
                            total = filled_grid_tables.Sum(table => table.SumIntegerColumn(column_index)).ToString();
                            break;
                        case CellFormatTypes.Currency:
                            int decimal_places = CurrencyCellFormat.ExtractDecimalPlacesOrDefault(data_format);
                            total = filled_grid_tables.Sum(table => table.SumCurrencyColumn(column_index, decimal_places)).ToString();
                            break;
                        case CellFormatTypes.Decimal:
                            total = filled_grid_tables.Sum(table => table.SumDecimalColumn(column_index)).ToString();
                            break;
                        default:
                            return true;
                    }

                    // The replacer is cloned so the column-total handler is registered only for
                    // this query, and the document's own replacer is left unchanged.
                    var query_handler_placeholder_replacer = PlaceholderReplacer.Clone().RegisterHandler(new LineItemsColumnTotalPlaceholderHandler(column_index.Value, total));

                    // Placeholder values are escaped for single quotes as they are substituted
                    // into the query text.
                    query = query_handler_placeholder_replacer.Replace(query, PlaceholderEscapes.SingleQuotes);

                    var data_source_lookup_handler_factory = this.CreateDataSourceLookupHandlerFactory(query_handler_placeholder_replacer);

                    // Any returned value counts as a pass; the returned value is not compared with
                    // the total.
                    if (LineItemsUtil.QueryOdbcTotalValue(data_source_lookup_handler_factory, Primary.ColumnDetails(column_index).OutputColumn, query ?? string.Empty, _logger).Any())
                    {
                        return true;
                    }

                    error_description = "Column total of '" + total + "' is not valid";
                    return false;

                default:
                    // A validation type not handled above fails without an error description.
                    return false;
            }
        }

        /// <summary>
        /// Uses exact equality through EqualityComparer. For decimal this compares numeric value,
        /// so 100.0 and 100.00 are equal. The difference is expected minus actual, so a column
        /// summing to 100 against 95 reports -5.
        /// </summary>
        private bool ColumnTotalMatchesExpectedTotal<T>(T column_total, T expected_total, Func<T, T, T> difference, out string error_description)
        {
            error_description = string.Empty;

            bool is_valid = EqualityComparer<T>.Default.Equals(column_total, expected_total);

            if (!is_valid)
            {
                T difference_result = difference(expected_total, column_total);
                error_description = $"Column total of '{column_total}' needs to be adjusted by '{difference_result}' to match the expected total of '{expected_total}'.";
            }

            return is_valid;
        }

        internal bool IsValid()
        {
            // Every filled table must pass its own check and no output column total may fail.
            // GetInvalidColumns still runs when no table is filled, so Primary must exist.
            return this.Filled.Any((table) => !table.IsValid()) == false && this.GetInvalidColumns().Count == 0;
        }

        #endregion

        /// <summary>
        /// Unlike ClearSecondaryGrids, this shortens the list to slot 0. Later pages then need
        /// padding again when processed.
        /// </summary>
        public void ResetSecondaryGrids()
        {
            if (this._gridProcessingTables.Count > 1)
            {
                this._gridProcessingTables = this._gridProcessingTables.Take(1).ToList();
            }
        }

        public bool SecondaryMappingIsValid()
        {
            // Starts at slot 1. A slot passes when it is null, has no input document, or holds the
            // same input document as Primary, compared with !=.
            for (int i = 1; i < _gridProcessingTables.Count; i++)
            {
                // if the current secondary grid is indifferent to is the same as the first primary grid (then we're fine) but if we've already created a primary grid and it is stored in this array then if it has any values other that null then they need to be the same input document, so if we got a grid because its hasn't been searched or it doesn't have a grid against it then its a nulll and fine, but some primary grid that we got a match against within the selected trust of the user is different then we have an error 
                if (_gridProcessingTables[i] != null)
                {
                    if (_gridProcessingTables[i]?.InputDocument != null && _gridProcessingTables[i]?.InputDocument != Primary?.InputDocument)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public bool ApplyGridInfoToField()
        {
            try
            {
                // The first map is used for all of the statistics – but must only be one page with an OCR grid
                GridInputDocumentConfiguration first_input_mapping = Primary?.InputDocument;

                // Statistics are gathered only for OCR-style sources that have a primary template.
                // Data-backed sources return true without saving.
                if (first_input_mapping != null && !LineItemsUtil.IsDataSource(this.SourceType))
                {
                    // Only slots where an OCR grid was found are counted, in page order, so
                    // skipped or failed pages do not shift the first, middle and last roles.
                    GridProcessingTable[] ocr_pages = _gridProcessingTables.Where(g => g != null && g.FoundOcrGrid).Select(g => g).ToArray();
                    var ocr_page_count = ocr_pages.Count();
                    var page_stats = first_input_mapping.FirstPageStats;
                    // With no OCR pages First throws. The catch below logs the exception and
                    // returns false, and settings are not saved.
                    ApplyGridPageStatistics(page_stats, ocr_pages.First());
                    first_input_mapping.FirstPageStats = page_stats;

                    if (ocr_page_count > 1)
                    {
                        if (ocr_page_count > 2)
                        {
                            // The pages between the first and last OCR grids update the middle
                            // statistics. For example, four OCR pages give first stats from page
                            // 0, middle from pages 1 and 2, and last from page 3; two pages give
                            // first and last only.
                            var middle_pages = ocr_pages.Skip(1).Take(ocr_page_count - 2);
                            page_stats = first_input_mapping.MiddlePageStats;

                            foreach (var grid_page in middle_pages)
                            {
                                ApplyGridPageStatistics(page_stats, grid_page);
                            }

                            first_input_mapping.MiddlePageStats = page_stats;
                        }

                        page_stats = first_input_mapping.LastPageStats;
                        ApplyGridPageStatistics(page_stats, ocr_pages.Last());
                        first_input_mapping.LastPageStats = page_stats;
                    }

                    // All three statistics blocks are applied before the application settings are
                    // saved once.
                    SettingsUtil.SerialiseAndSaveAppSettings(AppContext, _logger);
                }

                return true;
            }

            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        private bool ApplyGridPageStatistics(GridPageStats page_stats, GridProcessingTable grid)
        {
            try
            {
                // The count is incremented before averaging, so the first sample is recognised by
                // a count of 1.
                page_stats.ProcessedCount++;
                // Overwritten on each call, so the flags reflect the most recent grid applied to
                // these statistics.
                page_stats.PageFlags = grid.HasHeader ? GridPageFlags.None : GridPageFlags.NoHeader;

                Rectangle grid_dimensions = grid.RecognitionResult.GridDimensions;
                Rectangle image_dimensions = grid.RecognitionResult.ImageDimensions;

                // Edges are stored as fractions of the page image. For example, a grid left edge
                // of 200 on a 1000-wide image gives 0.2.
                double left_percent = Convert.ToDouble(grid_dimensions.Left) / Convert.ToDouble(image_dimensions.Width);
                double top_percent = Convert.ToDouble(grid_dimensions.Top) / Convert.ToDouble(image_dimensions.Height);
                double right_percent = Convert.ToDouble(grid_dimensions.Right) / Convert.ToDouble(image_dimensions.Width);
                double bottom_percent = Convert.ToDouble(grid_dimensions.Bottom) / Convert.ToDouble(image_dimensions.Height);

                if (page_stats.ProcessedCount == 1)
                {
                    page_stats.LeftMin = left_percent;
                    page_stats.LeftMax = left_percent;
                    page_stats.LeftAverage = left_percent;

                    page_stats.TopMin = top_percent;
                    page_stats.TopMax = top_percent;
                    page_stats.TopAverage = top_percent;

                    page_stats.RightMin = right_percent;
                    page_stats.RightMax = right_percent;
                    page_stats.RightAverage = right_percent;

                    page_stats.BottomMin = bottom_percent;
                    page_stats.BottomMax = bottom_percent;
                    page_stats.BottomAverage = bottom_percent;
                }

                else
                {
                    // Running mean: the old average is weighted by (n-1)/n and the new value by
                    // 1/n. For example, at count 3 an average of 0.3 and a new value of 0.6 give
                    // 0.3 * 2/3 + 0.6 * 1/3 = 0.4.
                    double old_ratio = Convert.ToDouble(page_stats.ProcessedCount - 1) / Convert.ToDouble(page_stats.ProcessedCount);
                    double new_ratio = 1 - old_ratio;

                    page_stats.LeftMin = Math.Min(left_percent, page_stats.LeftMin);
                    page_stats.LeftMax = Math.Max(left_percent, page_stats.LeftMax);
                    page_stats.LeftAverage = (page_stats.LeftAverage * old_ratio) + (left_percent * new_ratio);

                    page_stats.TopMin = Math.Min(top_percent, page_stats.TopMin);
                    page_stats.TopMax = Math.Max(top_percent, page_stats.TopMax);
                    page_stats.TopAverage = (page_stats.TopAverage * old_ratio) + (top_percent * new_ratio);

                    page_stats.RightMin = Math.Min(right_percent, page_stats.RightMin);
                    page_stats.RightMax = Math.Max(right_percent, page_stats.RightMax);
                    page_stats.RightAverage = (page_stats.RightAverage * old_ratio) + (right_percent * new_ratio);

                    page_stats.BottomMin = Math.Min(bottom_percent, page_stats.BottomMin);
                    page_stats.BottomMax = Math.Max(bottom_percent, page_stats.BottomMax);
                    page_stats.BottomAverage = (page_stats.BottomAverage * old_ratio) + (bottom_percent * new_ratio);
                }

                return true;
            }

            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        //for tables where the filter which keeps the same data values on the doc but changes the file - e.g. if creating a thumbnail doc or a doc for indexing
        public GridDocument Copy(int new_first_page, int new_page_count, PlaceholderReplacer new_placeholder_replacer, bool new_is_headless)
        {
            // The clone is shallow: services, configuration and contexts are shared with the
            // original, while the table list, page numbers, replacer and headless flag are
            // replaced below.
            var document_copy = (GridDocument)this.MemberwiseClone();

            // A positive difference means the new range starts earlier, and a negative one means
            // it starts later. The difference decides whether slots are prepended or dropped.
            int first_diff = (document_copy.InitialFirstPage - new_first_page);
            int new_last_page = new_first_page + (new_page_count - 1);
            int last_diff = document_copy.LastPage - new_last_page;

            if (first_diff != 0)
            {
                document_copy.InitialFirstPage = new_first_page;
            }

            //this isn't entirely accurate if the inital first, first and current pages were all different to begin with
            if (!document_copy.FirstPage.IsBetween(new_first_page, new_last_page))
            {
                document_copy.FirstPage = new_first_page;
            }

            if (last_diff != 0)
            {
                document_copy.LastPage = new_last_page;
            }

            // The copy always starts on its first page, whatever page the original was on.
            document_copy.CurrentPage = document_copy.FirstPage;

            if (LineItemsUtil.IsDataSource(this.SourceType))
            {
                // Data-backed tables are copied slot for slot because the single shared slot does
                // not depend on page numbers.
                document_copy._gridProcessingTables = _gridProcessingTables.Select(table => table?.Copy(document_copy, new_placeholder_replacer)).ToList();
            }

            else
            {
                //this handles page skipping - where documents shorter or longer than the original are passed into this function now
                var gained_pages = Math.Max(0, first_diff * -1);
                // For example, an original starting at page 1 copied to start at page 3 gives
                // first_diff -2, so two leading slots are dropped. An original starting at page 3
                // copied to start at page 1 gives first_diff 2, so two empty tables are prepended
                // for PageAtIndex(0) and PageAtIndex(1).
                var lost_pages = Math.Max(0, first_diff);

                var new_pages = Enumerable.Range(0, lost_pages).Select(i => new GridProcessingTable(document_copy, Primary?.InputDocument, null, null, _kfi, _kfiField, _profileManager, new_placeholder_replacer, _kfiContext.DocumentSummary.Pages.PageAtIndex(new_first_page + i - 1).PageReference, _integrationEvents, _connectorActionExecutorFactory, this.UIContext.OwnerWindow, this.UIContext.ItemProgressFactory, _logger));
                var grown_pages = _gridProcessingTables.Skip(gained_pages).Select(table => table?.Copy(document_copy, new_placeholder_replacer));

                // Take trims the rebuilt list to the copy's page count, dropping trailing slots
                // beyond the new LastPage.
                document_copy._gridProcessingTables = new_pages
                    .Concat(grown_pages).Take(document_copy.PageCount)
                    .ToList();
            }

            // Set after the tables are built; the tables themselves already received the new
            // replacer through Copy and their constructors.
            document_copy.PlaceholderReplacer = new_placeholder_replacer;
            document_copy.IsHeadless = new_is_headless;

            return document_copy;
        }

        #region Totals

        public string ColumnTotal(int output_column_index)
        {
            // Requires a primary table that holds some grid. Otherwise the call logs a warning and
            // returns null.
            if (Primary == null || !Primary.HasAnyGrid)
            {
                _logger.LogWarning($"Failed to get column {output_column_index + 1} total as there is no grid");
                return null;
            }

            // Maps an output position to a table column. For example, output indexes [2, 5, 7]
            // with output_column_index 1 give table column 5. Log messages report positions
            // starting at 1.
            var column_indexes = Primary.OutputColumnIndexes;

            if (output_column_index >= column_indexes.Count)
            {
                _logger.LogWarning($"Failed to get column {output_column_index + 1} total as there are only {column_indexes.Count} output columns available");
                return null;
            }

            var column_index = new TableColumnIndex(column_indexes[output_column_index]);

            var value = ColumnTotal(column_index);

            // if total is still null
            if (value == null)
            {
                // Reached for output columns whose format is not Integer, Currency or Decimal.
                var format = Primary.ColumnDetails(column_index).OutputColumn.FormatType;
                _logger.LogWarning($"Failed to get column {output_column_index + 1} total as the column type '{format}' does not support totals");
            }

            return value;
        }

        /// <summary>
        /// Primary must be non-null here. Returns null when the column has no output definition or
        /// a non-numeric format.
        /// </summary>
        public string ColumnTotal(TableColumnIndex column_index)
        {
            if (Primary.ColumnDetails(column_index).OutputColumn == null)
            {
                return null;
            }

            var format = Primary.ColumnDetails(column_index).OutputColumn.FormatType;
            var data_method = format.DataType;

            switch (data_method)
            {
                case CellFormatTypes.Integer:
                    // Sums across filled tables and formats with ToString in the current culture.
                    return Filled.Sum(table => table.SumIntegerColumn(column_index)).ToString();

                case CellFormatTypes.Currency:
                    int decimal_places = CurrencyCellFormat.ExtractDecimalPlacesOrDefault(format);
                    return Filled.Sum(table => table.SumCurrencyColumn(column_index, decimal_places)).ToString();

                case CellFormatTypes.Decimal:
                    return Filled.Sum(table => table.SumDecimalColumn(column_index)).ToString();

                default:
                    return null;
            }
        }

        #endregion

        public int DataRowCount
        {
            get
            {
                // With no primary grid, the property logs a warning and returns 0 instead of
                // summing.
                if (Primary == null || !Primary.HasAnyGrid)
                {
                    _logger.LogWarning($"Failed to get row count as there is no grid");
                    return 0;
                }

                // Counts data rows in the filled tables only.
                return Filled.Sum(table => table.DataRowCount);
            }
        }

        internal List<KfiGridLineOutputData> OutputRowInfos(RecognitionBoundsConvert recognition_bounds_convert)
        {
            var infos = new List<KfiGridLineOutputData>();
            
            var table_index = 0;
            var row_index = 0;

            // Iterates every slot, including empty padding tables. row_index runs across all
            // tables, so rows are numbered continuously through the document.
            foreach (var table in this._gridProcessingTables)
            {
                // Page numbers come from InitialFirstPage plus the slot position. The loop assumes no
                // slot is null.
                var page_number = this.InitialFirstPage + table_index;

                // For example, InitialFirstPage 2 and slot 1 give page 3. A data-backed document
                // has only slot 0, so all its rows report InitialFirstPage.
                foreach (var row_info in table.OutputRowInfos())
                {
                    infos.Add(new KfiGridLineOutputData
                    {
                        Index = row_index,
                        Cells = row_info.Cells.Select((cell_info, column_index) => new KfiGridLineCellOutputData
                        {
                            Index = column_index,
                            Name = cell_info.Column.OutputColumn.Name,
                            PageNumber = page_number,
                            RecognitionBounds = recognition_bounds_convert.ToInchesOrNull(page_number, cell_info.Cell.OcrArea.GetValueOrDefault()),
                            RecognitionConfidence = cell_info.RecognitionConfidence,
                            Value = cell_info.OutputValue
                        }).ToArray()
                    });

                    row_index++;
                }

                table_index++;
            }

            return infos;
        }

        /// <summary>
        /// Holds the rows returned by an SQL, XML or connector lookup together with any validation
        /// errors found while reading them.
        /// </summary>
        internal class GridQueryResults
        {
            public Grid<string> Cells { get; private set; } = new Grid<string>();
            public List<string> ValidationErrors { get; private set; } = new List<string>();

            public string this[OcrCellPosition position]
            {
                // Arguments are ordered column then row. The indexer reads Cells directly, even
                // when validation errors make the counts report 0.
                get { return Cells[position.ColumnIndex.Value, position.RowIndex.Value]; }
            }

            /// <summary>
            /// Both counts report 0 whenever there is any validation error, so callers that loop by
            /// count see no data from invalid results.
            /// </summary>
            public int ColumnCount => this.IsValid ? this.Cells.ColumnCount : 0;
            public int RowCount => this.IsValid ? this.Cells.RowCount : 0;

            public bool IsValid => this.ValidationErrors.Count == 0;

            public GridQueryResults Copy()
            {
                // The clone gets a new Grid built from the rows and a new error list. Adding
                // errors to the copy leaves the original's list unchanged.
                var copy = (GridQueryResults)this.MemberwiseClone();

                copy.Cells = new Grid<string>(Cells.Rows);
                copy.ValidationErrors = ValidationErrors.ToList();

                return copy;
            }
        }
    }
}
