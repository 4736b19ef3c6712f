/*
 * Shows a modal editor for grid input and output document settings, then writes the edited working
 * copies back through a grid profile manager. ShowGridColumnsDialog stores its arguments in fields
 * and passes SetupForm to ShowOIDialog, so every field it sets is assigned before the dialog runs.
 * The editor works on in-memory view model lists rather than on the stored configurations.
 * SaveAllInputDocumentSettings and SaveAllOutputDocumentSettings each bring one stored collection
 * in line with its list: they delete stored documents whose Uid is missing from the list, update
 * documents that match, add new ones, and then call SaveChanges once. New documents get their
 * persistent Uid copied back into the view model, so a second save updates them instead of adding
 * them again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Collections;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.LineItems;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Common.Utils;
using PriraTor.Desktop.Common.Windows.Async;
using PriraTor.Desktop.Common.Windows.Progress;
using PriraTor.Desktop.Controls;
using PriraTor.Desktop.DefinitionsSettings.UI.WinForms;
using PriraTor.Desktop.LineItems.Dialogs.UI.WinForms;
using PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;
using PriraTor.Desktop.LineItems.UI.WinForms.Utils;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Documents.Abstractions;
using PriraTor.Images;
using PriraTor.Placeholders;
using PriraTor.Primitives;
using PriraTor.Recognition.Grids;
using PriraTor.UI.Wpf;
using PriraTor.Windows.Async;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using Microsoft.Extensions.Logging;
using Task = System.Threading.Tasks.Task;
using PriraTor.Desktop.UI.WinForms.Controls;

namespace PriraTor.Desktop.LineItems.UI.WinForms
{
    internal partial class GridColumns_Form : FenveTia, IGridColumnsEditorPresenter
    {
        #region Fields

        // Pass on by 'Show...' methods
        private KfiConfiguration _kfi;
        /// <summary>
        /// Set from the current_field argument of ShowGridColumnsDialog, as are the three fields
        /// below.
        /// </summary>
        private KfiFieldConfiguration _kfiField;
        /// <summary>
        /// The only argument that is null-checked on entry. Both save methods read, delete, update
        /// and add through its InputDocuments and OutputDocuments collections, so it must be set
        /// before either save runs.
        /// </summary>
        private IGridProfileManager _profileManager;
        private PlaceholderReplacer _placeholderReplacer;

        // Local variables
        private bool _shownDuringProcessing;

        /// <summary>
        /// Editor-side working copies of the input documents. At save time, this list decides which
        /// stored input documents survive: any stored document whose Uid is not in it (compared
        /// ordinally, ignoring case) is deleted.
        /// </summary>
        private List<GridInputDocumentViewModel> _inputDocuments = new List<GridInputDocumentViewModel>();
        /// <summary>
        /// Working copies of the output documents. The output save uses it the same way as the
        /// input list, and GetOutputDocumentSettingsOrNullByNamedReference searches it by Uid and
        /// then by name.
        /// </summary>
        private List<GridOutputDocumentViewModel> _outputDocuments = new List<GridOutputDocumentViewModel>();
        private bool _outputReferenceIsDirty = true;
        private bool _defaultOutputReferenceIsDirty = true;
        /// <summary>
        /// Each of these three mappers pairs values of the named enum with strings.
        /// </summary>
        private readonly ValueMapper<IgnoreConfidenceModes, string> _ignoreConfidenceMapper = new ValueMapper<IgnoreConfidenceModes, string>();
        private readonly ValueMapper<GridAggregateMethods, string> _aggregateMethodsMapper = new ValueMapper<GridAggregateMethods, string>();
        private readonly ValueMapper<GridAutoMergeTemplateMode, string> _autoMergeRowsMapper = new ValueMapper<GridAutoMergeTemplateMode, string>();
        private readonly DataSet _formDatasets = new DataSet();
        private GridInputDocumentViewModel _currentInputDocument;
        private GridOutputDocumentViewModel _currentOutputDocument;
        private GridOutputDocumentViewModel _defaultOutputDocument;
        /// <summary>
        /// Starts at -1, which lies below every zero-based column index, rather than at 0, which is
        /// a real index.
        /// </summary>
        private int _currentInputColumn = -1;
        private int _currentOutputColumn = -1;
        private bool _loadingItem;
        private bool _loadingInputColumn;
        private bool _loadingOutputColumn;
        private bool _loadingDefaultMap;
        private bool _loadingOutputReferences;
        private bool _refreshingInputDocumentList;
        private bool _refreshingOutputDocumentList;
        private bool _refreshingOutputDocuments;
        private bool _swappingColumns;
        private bool _addingInputProperties;
        private bool _addingOutputProperties;
        private DataTable _outputColumnIndexTable;
        private int _inputColumnNameColumn;
        private int _inputColumnOutputMapColumn;
        private int _outputColumnNameColumn;
        private string _initialInputDocument;
        private IItemProgressFactory _itemProgressFactory;

        // Settings IDs
        private const string ALLOW_MAPPING_ID = "Allow Mapping";
        private const string DESCRIPTION_ID = "Description";
        private const string DISPLAY_NAME_ID = "Display Name";
        private const string READONLY_ID = "ReadOnly";
        private const string ALTERNATE_SOURCE_ID = "Alternate Source";
        private const string STATIC_VALUE_ID = "Static Value";
        private const string DISPLAYED_CHECK_VALUE_ID = "Displayed Checked Value";
        private const string ALLOW_BLANK_REFERENCES_ID = "Allow Blank Reference Values";
        private const string SQL_QUERY_ID = "SQL Query";
        private const string DEFAULT_VALUE_ID = "Default Value";
        private const string VALIDATION_ID = "Validation";
        private const string FORMAT_TYPE_ID = "Format Type";
        private const string FORMAT_REGEX_ID = "Format Regex";
        private const string TOTAL_VALIDATION_TYPE_ID = "Total Validation Type";
        private const string TOTAL_VALIDATION_TEXT_ID = "Total Validation Value";
        private const string TOTAL_VALIDATION_QUERY_ID = "Total Validation Query";
        private const string VALUE_VALIDATION_TYPE_ID = "Value Validation Type";
        private const string VALUE_VALIDATION_TEXT_ID = "Value Validation Value";
        private const string VALUE_VALIDATION_QUERY_ID = "Value Validation Query";
        private const string USE_REPLACE_REGEXES_ID = "Use Replace Regexes";
        private const string REPLACE_REGEXES_ID = "Replace Regexes";
        private const string IGNORE_ROW_PATTERN = "Ignore Row Pattern";
        private const string GRID_BOTTOM_PATTERN = "Grid Bottom Pattern";
        private const string HIDE_ID = "Hide";
        private const string ALLOW_CALCULATIONS_ID = "Allow Calculations";
        private const string IGNORE_CONFIDENCE_ID = "Ignore OCR Confidence";
        private const string AGGREGATE_METHOD_ID = "Aggregate Method";
        private const string AGGREGATE_CONCAT_TEXT_ID = "Aggregate Concatenation Separator";

        /// <summary>
        /// Like the constants above, the value here is the literal text used as the ID, so changing
        /// it changes the key itself.
        /// </summary>
        private const string SEARCH_SETTINGS_ID = "Search Settings";

        private const string ALTERNATE_EDRMS_ID = "Alternate Integration";
        private const string BROWSE_ACTION_TYPE_ID = "Action Type";
        private const string EDRMS_CATEGORY_ID = "Integration";
        /// <summary>
        /// These four values end in a period and serve as prefixes, so a key built from one reads
        /// as the prefix followed directly by the rest of the name.
        /// </summary>
        private const string CONNECTION_SETTING_PREFIX = "Connection.";
        private const string BROWSE_SETTING_PREFIX = "Browse.";
        private const string LookupDataSourceSettingsPrefix = "LookupDataSource.";
        private const string ValidationDataSourceSettingsPrefix = "ValidationDataSource.";


        /// <summary>
        /// These two captions are written in parentheses, which marks them as state text rather
        /// than as a value.
        /// </summary>
        private const string SET_CAPTION = "(set)";
        private const string UNSET_CAPTION = "(unset)";

        private const string TABLE_CAPTION = "Database Table";
        private const string CSV_FILE = "CSV";
        private const string XML_FILE = "XML";

        /// <summary>
        /// The data inclusion mapper and the two presenters are not set by the constructor or by
        /// ShowGridColumnsDialog, so they stay null until something else assigns them.
        /// </summary>
        private ValueMapper<GridDataInclusionModes, string> _dataInclusionMapper;
        private DataSourceConnectionPresenter _lookupDataSourcePresenter;
        private DataSourceConnectionPresenter _validationDataSourcePresenter;
        #endregion

        #region Controls

        /// <summary>
        /// Standard WinForms designer container for non-control components that are disposed with
        /// the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel Input_TableLayout;
        private FlowLayoutPanel flowLayoutPanel2;
        private Button InputPrevious_Button;
        private ComboBox InputDocument_ComboBox;
        private Button InputNext_Button;
        private Button Cancel_Button;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button OK_Button;
        private Button Apply_Button;
        private TextBox InputDescription_TextBox;
        private Label InputName_Label;
        private Label InputDescription_Label;
        private TextBox InputName_TextBox;
        private Button InputAdd_Button;
        private Button InputDelete_Button;
        private EvdaNix Grid_TabControl;
        private TabPage InputDocuments_TabPage;
        private TabPage OutputDocuments_TabPage;
        private TableLayoutPanel Output_TableLayout;
        private TextBox OutputDescription_TextBox;
        private Label label3;
        private Label label4;
        private TextBox OutputName_TextBox;
        private Button OutputAdd_Button;
        private Button OutputDelete_Button;
        private FlowLayoutPanel flowLayoutPanel5;
        private Button OutputPrevious_Button;
        private ComboBox OutputDocument_ComboBox;
        private Button OutputNext_Button;
        private TabPage Location_TabPage;
        private TableLayoutPanel Location_LayoutPanel;
        private Label Whitespace_Label;
        private NumericUpDown Whitespace_UpDown;
        private ToolTip Main_ToolTip;
        private DoubleBufferedDataGridView OutputColumns_DataGridView;
        private FlowLayoutPanel flowLayoutPanel6;
        internal IconButton AddInputColumn_Button;
        internal IconButton RemoveInputColumn_Button;
        private FlowLayoutPanel flowLayoutPanel7;
        internal IconButton AddOutputColumn_Button;
        internal IconButton RemoveOutputColumn_Button;
        private Label OutputDocument_Label;
        private ComboBox OutputDocumentReference_ComboBox;
        private Button GenerateOutputDocument_Button;
        private FlowLayoutPanel flowLayoutPanel8;
        private TabPage Processing_TabPage;
        private TableLayoutPanel Processing_LayoutPanel;
        private Label AutoProcessing_Label;
        private CheckBox AutoProcessing_CheckBox;
        private Label DefaultOutputMap_Label;
        private Label ShowNewMapPrompt_Label;
        private CheckBox ShowNewMapPrompt_CheckBox;
        private Label SearchPage_Label;
        private CheckBox SearchPage_CheckBox;
        private PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid OutputColumn_PropertyGrid;
        private ComboBox DefaultOutputMap_ComboBox;
        private Label AutoMerge_Label;
        private CheckBox AutoMerge_CheckBox;
        private Button XmlFormat_Button;
        private ImageList Arrow_ImageList;
        private Button MoveDownInputColumn_Button;
        private Button MoveUpOutputColumn_Button;
        private Button MoveDownOutputColumn_Button;
        private CheckBox HighlightHighConfOcr_CheckBox;
        private Label HighlightHighConfOcr_Label;
        private Label MinPageCount_Label;
        private NumericUpDown MinPageCount_UpDown;
        private Label MaxPageCount_Label;
        private NumericUpDown MaxPageCount_UpDown;
        private Label CurrencyRegex_Label;
        private Label CleanupCurrencyColumns_Label;
        private CheckBox UseCurrencyRegex_CheckBox;
        private TextBox CurrencyReplaceRegexes_TextBox;
        private Button CurrencyRegexBrowse_Button;
        private CheckBox UseDecimalRegex_CheckBox;
        private CheckBox UseIntegerRegex_CheckBox;
        private Label CleanupDecimalColumns_Label;
        private Label CleanupIntegerColumns_Label;
        private Label IntegerRegex_Label;
        private Label DecimalRegex_Label;
        private Label CleanupDateColumns_Label;
        private Label DateRegex_Label;
        private CheckBox UseDateRegex_CheckBox;
        private TextBox IntegerReplaceRegexes_TextBox;
        private TextBox DecimalReplaceRegexes_TextBox;
        private TextBox DateReplaceRegexes_TextBox;
        private Button IntegerRegexBrowse_Button;
        private Button DecimalRegexBrowse_Button;
        private Button DateRegexBrowse_Button;
        private TextBox IgnoreRowPattern_TextBox;
        private DoubleBufferedDataGridView InputColumns_DataGridView;
        private PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid InputColumn_PropertyGrid;
        private Button MoveUpInputColumn_Button;
        private Label IgnoreRowPattern_Label;
        private TextBox GridBottomPattern_TextBox;
        private Label GridBottomPattern_Label;
        private CheckBox RememberColumns_CheckBox;
        private Label Spacer_Label;
        private TextBox DefaultInputName_TextBox;
        private Label DefaultInputName_Label;
        private Label Max_Label;
        private CheckBox RememberRows_CheckBox;
        private NumericUpDown MaxRows_UpDown;
        private Label AllowIgnore_Label;
        private CheckBox AllowIgnore_CheckBox;
        private ComboBox TemplateFilter_ComboBox;
        private Label TemplateFilter_Label;
        private TextBox DefaultFilterTag_TextBox;
        private Label DefaultFilterTag_Label;
        private Label FilterTag_Label;
        private TextBox FilterTag_TextBox;
        private ComboBox InputSource_ComboBox;
        private Label Source_Label;
        private Button InputSourceConfig_Button;
        private Label DataRowInclusion_Label;
        private CheckBox SecondaryOcr_CheckBox;
        private Label SecondaryOcr_Label;
        private TextBox LastPagePattern_TextBox;
        private Label LastPagePattern_Label;
        private TabPage View_TabPage;
        private TableLayoutPanel View_TableLayoutPanel;
        private Label WrapLongColumnText_Label;
        private CheckBox WrapLongColumnText_CheckBox;
        private Label DataFontScale_Label;
        private NumericUpDown DataFont_ScaleUpDown;
        private NumericUpDown MaxColumnChars_UpDown;
        private Label MaxColumnChars_Label;
        private Label ShowTotals_Label;
        private Label ShowChecks_Label;
        private Label ShowDifferences_Label;
        private Label ShowOutputTo_Label;
        private CheckBox ShowTotals_CheckBox;
        private CheckBox ShowChecks_CheckBox;
        private CheckBox ShowDifferences_CheckBox;
        private CheckBox ShowOutputTo_CheckBox;
        private CheckBox PerformAutoEnhancement_CheckBox;
        private Label PerformAutoEnhancement_Label;
        private Label GridHeaderKeywords_Label;
        private TextBox GridHeaderKeywords_TextBox;
        private TabPage Output_TabPage;
        private TableLayoutPanel GridOutput_TableLayoutPanel;
        private TextBox GridFileName_TextBox;
        private Label GridFileName_Label;
        private TextBox GridRowDelimiter_TextBox;
        private Label GridColumnDelimiter_Label;
        private Label GridRowDelimiter_Label;
        private TextBox GridColumnDelimiter_TextBox;
        private CheckBox GridOutputHeaders_CheckBox;
        private CheckBox GridToSeparateOutputFile_CheckBox;
        private Label GridSeparateOutputPath_Label;
        private TextBox GridSeparateOutputPath_TextBox;
        private Button GridSeparateOutputPathBrowse_Button;
        private CheckBox GridRowsOnNewLine_CheckBox;
        private CheckBox GridRemoveOutputRowDelimiters_CheckBox;
        private ComboBox GridOutputFormat_ComboBox;
        private CheckBox QuoteOutput_CheckBox;
        private ComboBox DataRowInclusion_ComboBox;
        private Label SkipStartPages_Label;
        private FlowLayoutPanel SkipPages_LayoutPanel;
        private NumericUpDown SkipStartPages_UpDown;
        private Label SkipEndPages_Label;
        private NumericUpDown SkipEndPages_UpDown;
        private CheckBox AggregateRows_CheckBox;
        private Label AutoMergeRowTemplateMode_Label;
        private FlowLayoutPanel GridSource_FlowLayoutPanel;
        private ComboBox AutoMergeRowTemplateMode_ComboBox;
        private NumericUpDown InputDocumentWhitespace_UpDown;
        private Label InputDocumentWhitespace_Label;
        private Button OutputCopy_Button;

        #endregion

        #region Form Setup

        /// <summary>
        /// The base constructor receives the app context and logger, and InitializeComponent builds
        /// the controls. Every field marked as passed on by the 'Show...' methods stays null or
        /// default until ShowGridColumnsDialog runs.
        /// </summary>
        public GridColumns_Form(PriraTor.Core.Common.AppContext app_context, ILogger logger) : base(app_context, logger)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the arguments first, then shows the dialog with SetupForm as its setup callback
        /// and returns the resulting DialogResult. Only profile_manager is rejected when null. The
        /// other references are stored as given, and initial_input_document defaults to null. A
        /// progress factory is created on each call, bound to this form and the base logger.
        /// </summary>
        public DialogResult ShowGridColumnsDialog(
            IWin32Window owner, KfiConfiguration kfi, KfiFieldConfiguration current_field,
            IGridProfileManager profile_manager, PlaceholderReplacer placeholder_replacer,
            bool shown_during_processing, string initial_input_document = null)
        {
            // Store passed-in variables
            _kfi = kfi;
            _kfiField = current_field;
            // The throw happens after _kfi and _kfiField are already assigned but before any
            // dialog is shown, so a failed call leaves those two fields overwritten.
            _profileManager = profile_manager ?? throw new ArgumentNullException(nameof(profile_manager));
            _placeholderReplacer = placeholder_replacer;
            _shownDuringProcessing = shown_during_processing;
            _initialInputDocument = initial_input_document;
            // The factory uses the shared WinFormsProgressManager.Instance, with this form as its
            // window.
            _itemProgressFactory = new WinFormsItemProgressFactory(WinFormsProgressManager.Instance, this, _logger);

            // Call the FenveTia 'ShowOIDialog' method
            return ShowOIDialog(owner, SetupForm, null);
        }

        /// <summary>
        /// Looks the reference up first by Uid (invariant culture, ignoring case) and only then by
        /// Name (current culture, ignoring case), returning null if neither matches. For example,
        /// if the reference has Uid "a1" and Name "Invoices", no document has Uid "a1", and one
        /// document is named "INVOICES", that document is returned. With an empty list, the lambdas
        /// never run, so named_reference is never dereferenced.
        /// </summary>
        private GridOutputDocumentViewModel GetOutputDocumentSettingsOrNullByNamedReference(INamedObjectReference named_reference)
        {
            return _outputDocuments.FirstOrDefault(output_document =>
                       string.Equals(output_document.Uid, named_reference.Uid, StringComparison.InvariantCultureIgnoreCase))
                   ?? _outputDocuments.FirstOrDefault(output_document =>
                       string.Equals(output_document.Name, named_reference.Name, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Runs in three steps: delete stored documents that were removed in the editor, update or
        /// add one stored document per view model, and then persist everything with a single
        /// SaveChanges call.
        /// </summary>
        private void SaveAllInputDocumentSettings()
        {
            // Remove any deleted input documents
            foreach (var input_document in _profileManager.InputDocuments.ToList())
            {
                // Uids are compared ordinally, ignoring case. The lookup by named reference
                // compares Uids with the invariant culture instead.
                if (!_inputDocuments.Any(document => string.Equals(document.Uid, input_document.Uid, StringComparison.OrdinalIgnoreCase)))
                {
                    _profileManager.InputDocuments.Delete(input_document);
                }
            }

            // Takes a snapshot of the stored output documents once, before the loop, and passes
            // the same array to every input document.
            var output_documents = _profileManager.OutputDocuments.ToArray();

            foreach (var documentSettings in _inputDocuments)
            {
                // A stored document with the same Uid is updated in place. Otherwise the view
                // model is treated as a new document.
                if (_profileManager.InputDocuments.ContainsUid(documentSettings.Uid))
                {
                    var input_document = _profileManager.InputDocuments.ItemByUid(documentSettings.Uid);
                    ApplySettingsToInputDocument(documentSettings, input_document, output_documents);
                    _profileManager.InputDocuments.Update(input_document);
                }
                else
                {
                    // CreateNew supplies the configuration's own Uid. That Uid is then copied into
                    // the view model, so a later Apply or OK on the same dialog finds it at the
                    // ContainsUid check and updates it instead of adding a duplicate.
                    var input_document = GridInputDocumentConfiguration.CreateNew();
                    ApplySettingsToInputDocument(documentSettings, input_document, output_documents);
                    _profileManager.InputDocuments.Add(input_document);

                    // set editor uid to persistent uid
                    documentSettings.Uid = input_document.Uid;
                }
            }

            // Called once after all deletes, updates and adds, so every change to the input
            // documents is persisted together.
            _profileManager.InputDocuments.SaveChanges();
        }

        /// <summary>
        /// Copies every editable document-level property from the view model onto the
        /// configuration, then hands the columns to SaveInputColumnSettings.
        /// </summary>
        private void ApplySettingsToInputDocument(
            GridInputDocumentViewModel settings,
            GridInputDocumentConfiguration input_document,
            IEnumerable<GridOutputDocumentConfiguration> output_documents)
        {
            input_document.Name = settings.Name;
            input_document.Description = settings.Description;
            input_document.FilterTag = settings.FilterTag;

            // A null output document in the view model becomes the EmptyReference value, not null.
            // A set one becomes a named reference typed as GridOutputDocumentConfiguration.
            input_document.OutputDocument = settings.OutputDocument != null
                ? settings.OutputDocument.ToNamedReference().AsType<GridOutputDocumentConfiguration>()
                : NamedObjectReference<GridOutputDocumentConfiguration>.EmptyReference;

            input_document.IgnoreRowPattern = settings.IgnoreRowPattern;
            input_document.GridBottomPattern = settings.GridBottomPattern;
            input_document.GridBottomWhitespace = settings.GridBottomWhitespace;
            input_document.LastPagePattern = settings.LastPagePattern;
            input_document.RememberRows = settings.RememberRows;
            input_document.AutoMergeTemplateMode = settings.AutoMergeTemplateMode;
            input_document.RememberColumns = settings.RememberColumns;
            input_document.ColumnLocations = settings.ColumnLocations;
            input_document.FirstPageStats = settings.FirstPageStats;
            input_document.MiddlePageStats = settings.MiddlePageStats;
            input_document.LastPageStats = settings.LastPageStats;
            input_document.RowDistances = settings.RowDistances;
            input_document.MaxRows = settings.MaxRows;
            input_document.SkipEndPages = settings.SkipEndPages;
            input_document.SkipStartPages = settings.SkipStartPages;
            input_document.GridType = settings.GridType;

            // The data source and the connection profile reference are assigned from DeepClone
            // results. The null-conditional operator turns a null source into a null setting
            // instead of throwing.
            input_document.DataSource = settings.LookupDataSource?.DeepClone();
            input_document.SqlQuery = settings.SqlQuery;

            input_document.AlternativeConnectorId = settings.AlternativeConnectorId;
            input_document.ConnectorActionId = settings.ConnectorActionId;

            input_document.ConnectionProfileReference = settings.ConnectionProfileReference?.DeepClone();

            // Copies the connector settings into the collection the configuration already holds,
            // because that property is not reassigned here.
            settings.ConnectorSettings.CopyItemsTo(input_document.ConnectorSettings, true);

            input_document.XmlFilePath = settings.XmlFilePath;
            input_document.XmlXPath = settings.XmlXPath;

            // Columns are written last, after all document-level properties.
            SaveInputColumnSettings(input_document, settings);
        }

        /// <summary>
        /// Matches stored columns to editor columns by position, not by name. It first trims or
        /// pads the stored list to the editor's count, then overwrites each position. For example,
        /// with 5 stored columns and 3 in the editor, indices 4 and 3 are removed, and columns 0–2
        /// are overwritten. With 2 stored and 4 in the editor, two blank columns are added, and all
        /// four are then filled. With no editor columns, every stored column is removed and the
        /// copy loop does not run.
        /// </summary>
        private static void SaveInputColumnSettings(
            GridInputDocumentConfiguration input_document,
            GridInputDocumentViewModel local_document_settings)
        {
            // Remove extra columns
            while (input_document.Columns.Count > local_document_settings.Columns.Count)
            {
                // Removing from the end keeps the indices of the remaining columns unchanged.
                input_document.Columns.RemoveAt(input_document.Columns.Count - 1);
            }

            // Add new columns
            while (input_document.Columns.Count < local_document_settings.Columns.Count)
            {
                // Padding uses fresh column objects, and the loop below fills them like the reused
                // ones.
                var new_column = new GridInputColumnConfiguration();
                input_document.Columns.Add(new_column);
            }

            for (var i = 0; i < local_document_settings.Columns.Count; i++)
            {
                // The existing column object at this position is reused, so any property not
                // copied below keeps the value of whichever column was stored here before.
                var column = input_document.Columns[i];
                column.Name = local_document_settings.Columns[i].Name;
                column.Description = local_document_settings.Columns[i].Description;
                column.DisplayName = local_document_settings.Columns[i].DisplayName;

                column.GridBottomPattern = local_document_settings.Columns[i].GridBottomPattern;
                column.OutputColumnIndex = local_document_settings.Columns[i].OutputColumnIndex;

                column.FormatType = local_document_settings.Columns[i].FormatType;
                column.FormatRegex = local_document_settings.Columns[i].FormatRegex;
                column.ValueValidationType = local_document_settings.Columns[i].ValueValidationType;
                column.ValueValidationText = local_document_settings.Columns[i].ValueValidationText;

                column.IgnoreRowPattern = local_document_settings.Columns[i].IgnoreRowPattern;

                column.UseReplaceRegexes = local_document_settings.Columns[i].UseReplaceRegexes;
                // The view model holds the replace regexes as a single string. RegexUtil parses it
                // into pairs, and ToList materializes them into the stored list.
                column.ReplaceRegexes = RegexUtil.RegexPairsFromString(local_document_settings.Columns[i].ReplaceRegexes).ToList();

                column.WordLocations = local_document_settings.Columns[i].WordLocations;
            }
        }

        /// <summary>
        /// Mirrors SaveAllInputDocumentSettings for output documents: delete removed documents,
        /// update or add the rest, then call SaveChanges once. Unlike the input save, it passes no
        /// snapshot of the other collection to the apply step.
        /// </summary>
        private void SaveAllOutputDocumentSettings()
        {
            // Remove any deleted output documents
            foreach (var output_document in _profileManager.OutputDocuments.ToList())
            {
                // The same ordinal, case-ignoring Uid match as the input save decides which stored
                // output documents are deleted.
                if (!_outputDocuments.Any(document => string.Equals(document.Uid, output_document.Uid, StringComparison.OrdinalIgnoreCase)))
                {
                    _profileManager.OutputDocuments.Delete(output_document);
                }
            }

            foreach (var document_settings in _outputDocuments)
            {
                if (_profileManager.OutputDocuments.ContainsUid(document_settings.Uid))
                {
                    var output_document = _profileManager.OutputDocuments.ItemByUid(document_settings.Uid);
                    ApplySettingsToOutputDocument(document_settings, output_document);
                    _profileManager.OutputDocuments.Update(output_document);
                }
                else
                {
                    // As with input documents, the new configuration's Uid is copied back into the
                    // view model below, so a repeated save does not add the document twice.
                    var output_document = GridOutputDocumentConfiguration.CreateNew();
                    ApplySettingsToOutputDocument(document_settings, output_document);
                    _profileManager.OutputDocuments.Add(output_document);

                    // set editor uid to persistent uid
                    document_settings.Uid = output_document.Uid;
                }
            }

            // Persists the deletes, updates and adds of output documents in one call.
            _profileManager.OutputDocuments.SaveChanges();
        }

        /// <summary>
        /// Copies the name, description, row aggregation flag and XML output format onto the
        /// configuration, then passes both objects to SaveOutputColumnSettings.
        /// </summary>
        private void ApplySettingsToOutputDocument(
            GridOutputDocumentViewModel settings,
            GridOutputDocumentConfiguration output_document)
        {
            output_document.Name = settings.Name;

            output_document.Description = settings.Description;
            output_document.AggregateRows = settings.AggregateRows;

            output_document.XmlOutputFormat = settings.XmlOutputFormat;

            SaveOutputColumnSettings(output_document, settings);
        }

        #endregion
    }
}
