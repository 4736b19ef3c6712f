/*
 * Editor dialog for one field's grid settings: it keeps local view models of the grid's input and
 * output documents and writes them back to an IGridProfileManager. Each side is saved the same
 * way. Stored documents whose Uid no longer appears locally are deleted, documents whose Uid
 * matches a view model are updated, the rest are created with the new Uid copied back onto the
 * view model, and the changes are committed once with SaveChanges. A document's scalar settings
 * are copied first and its column list last, and input columns are paired with stored columns by
 * position. Named references to output documents are resolved by Uid first and by name as a
 * fallback.
 */
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Serialisers;
using PriraTor.Core.Settings;
using PriraTor.Core.UI;
using PriraTor.Core.ValueObjects;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Drawing;
using PriraTor.Model;
using PriraTor.Core.Settings;
using PriraTor.Core.ValueObjects;
using PriraTor.Data.Windows.Util;
using PriraTor.Integrations.TokenServices;
using PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;
using PriraTor.Desktop.LineItems.UI.WinForms.Properties;
using PriraTor.Desktop.UI.WinForms.Extensions;
using PriraTor.Collections;
using PriraTor.Collections.ComponentModel;
using PriraTor.Collections.Extensions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Execution;
using PriraTor.Core.Imaging;
using PriraTor.Core.IO;
using PriraTor.Core.LineItems;
using PriraTor.Core.Model;
using PriraTor.Desktop.Common.IO;
using PriraTor.Documents;
using PriraTor.Documents.Xml;
using PriraTor.Core.Common.ExportFormats;
using PriraTor.Core.Identifiers.Keywords;
using PriraTor.Core.Model.DataSources;
using PriraTor.Core.Settings.Descriptors;
using PriraTor.Core.Settings.Descriptors.Converters;
using PriraTor.Core.Settings.Values;
using PriraTor.Core.Identifiers.Keywords;
using PriraTor.Core.Model.Conversion;
using PriraTor.Core.Settings.Converters;
using PriraTor.Core.Settings.Descriptors;
using PriraTor.Core.Settings.Descriptors.Converters;
using PriraTor.Core.Settings.Values;
using PriraTor.Core.Settings.Value_Objects;
using PriraTor.Core.Settings;
using PriraTor.Integrations;
using PriraTor.Model;
using PriraTor.Core.Settings;
using PriraTor.Placeholders;
using PriraTor.Server.Web;
using PriraTor.Xml;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using Microsoft.Extensions.Logging;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using GridAggregateMethods = PriraTor.Configuration.Models.GridAggregateMethods;

namespace PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;

internal partial class GridColumns_Form : FenveTia, IGridColumnsEditorPresenter
{
    /// <summary>
    /// Stored exactly as passed, with no null check, unlike the profile manager below.
    /// </summary>
    private readonly KfiConfiguration _kfi;
    private readonly KfiFieldConfiguration _kfiField;
    /// <summary>
    /// Both source and destination of the stored input and output documents; the constructor
    /// rejects null, so the save methods can use it without checking.
    /// </summary>
    private readonly IGridProfileManager _profileManager;
    /// <summary>
    /// Taken from the constructor's shown_during_processing argument and readonly, so it stays
    /// fixed for the life of the form.
    /// </summary>
    private readonly bool _shownDuringProcessing;
    /// <summary>
    /// Unlike the three mappers below, this one is neither readonly nor initialised here, so it
    /// holds null until something assigns it.
    /// </summary>
    private ValueMapper<GridDataInclusionModes, string> _dataInclusionMapper;
    /// <summary>
    /// Each mapper pairs an enum value with a string, one mapper per enum type that the form shows
    /// as text.
    /// </summary>
    private readonly ValueMapper<IgnoreConfidenceModes, string> _ignoreConfidenceMapper = new();
    private readonly ValueMapper<GridAggregateMethods, string> _aggregateMethodsMapper = new();
    private readonly ValueMapper<GridAutoMergeTemplateMode, string> _autoMergeRowsMapper = new();
    /// <summary>
    /// Working copies of the input documents. SaveAllInputDocumentSettings treats this list as the
    /// full set, so a document missing from it is deleted from the profile manager on save.
    /// </summary>
    private List<GridInputDocumentViewModel> _inputDocuments = new();
    private readonly DataSet _formDatasets = new();
    private GridInputDocumentViewModel? _currentInputDocument;
    private bool _refreshingInputDocumentList;
    private bool _refreshingOutputDocumentList;
    private bool _addingInputProperties;
    /// <summary>
    /// The empty default is replaced in the constructor by initial_input_document, which is stored
    /// without a null check.
    /// </summary>
    private readonly string _initialInputDocument = string.Empty;
    private GridOutputDocumentViewModel? _currentOutputDocument;
    private GridOutputDocumentViewModel? _defaultOutputDocument;
    /// <summary>
    /// Both dirty flags start as true, so the form begins with the output references marked dirty.
    /// </summary>
    private bool _outputReferenceIsDirty = true;
    private bool _defaultOutputReferenceIsDirty = true;
    private bool _addingOutputProperties;
    private DataSourceConnectionPresenter _lookupDataSourcePresenter;
    private DataSourceConnectionPresenter _validationDataSourcePresenter;

    /// <summary>
    /// These flags all start false; each names an operation that is under way while it is set.
    /// </summary>
    private bool _loadingInputColumn;
    private bool _loadingOutputColumn;
    private bool _loadingDefaultMap;
    private bool _loadingOutputReferences;
    private bool _refreshingOutputDocuments;
    private bool _swappingColumns;
    private DataTable? _outputColumnIndexTable;
    /// <summary>
    /// The current column indexes start at -1, outside any zero-based index, so at first neither
    /// points at a real column.
    /// </summary>
    private int _currentInputColumn = -1;
    private int _currentOutputColumn = -1;
    private int _inputColumnNameColumn;
    private int _inputColumnOutputMapColumn;
    private int _outputColumnNameColumn;

    /// <summary>
    /// Fixed text identifiers. Several contain spaces and mixed case, so any text compared against
    /// them has to match these exact strings.
    /// </summary>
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
    private const string FORMAT_DECIMALS_ID = "Format Decimal Places";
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
    private const string SEARCH_SETTINGS_ID = "Search Settings";
    private const string ALTERNATE_EDRMS_ID = "Alternate Integration";
    private const string BROWSE_ACTION_TYPE_ID = "Action Type";
    private const string EDRMS_CATEGORY_ID = "Integration";
    private const string CONNECTION_SETTING_PREFIX = "Connection.";
    private const string BROWSE_SETTING_PREFIX = "Browse.";
    private const string LookupDataSourceSettingsPrefix = "LookupDataSource.";
    private const string ValidationDataSourceSettingsPrefix = "ValidationDataSource.";
    private const string SET_CAPTION = "(set)";
    private const string UNSET_CAPTION = "(unset)";
    private const string TABLE_CAPTION = "Database Table";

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

    /// <summary>
    /// All collaborators are stored before InitializeComponent runs, so they are already set when
    /// the designer-built controls are created.
    /// </summary>
    public GridColumns_Form(PriraTor.Core.Common.AppContext app_context, KfiConfiguration kfi, KfiFieldConfiguration current_field, IGridProfileManager profile_manager, PlaceholderReplacer placeholder_replacer, bool shown_during_processing, string initial_input_document, ILogger logger) : base(app_context, logger)
    {
        _kfi = kfi;
        _kfiField = current_field;

        // The only argument checked for null; the other arguments are stored unchecked.
        _profileManager = profile_manager ?? throw new ArgumentNullException(nameof(profile_manager));
        _placeholderReplacer = placeholder_replacer;
        _shownDuringProcessing = shown_during_processing;
        _initialInputDocument = initial_input_document;
        // The progress factory is built with this form as its owner and with _logger, which is
        // usable here because the base constructor has already run.
        _itemProgressFactory = new Common.Progress.WinFormsItemProgressFactory(Common.Progress.WinFormsProgressManager.Instance, this, _logger);
        InitializeComponent();
    }

    /// <summary>
    /// Delegates to the base ShowOIDialog and passes SetupForm as the routine for it to run,
    /// returning whatever dialog result that call produces.
    /// </summary>
    public DialogResult ShowGridColumnsDialog(IWin32Window owner) => ShowOIDialog(owner, SetupForm);

    /// <summary>
    /// Resolves a reference in two passes. The first pass matches Uid, ignoring case under the
    /// invariant culture. Only if that finds nothing does a second pass match Name under the
    /// current culture, and the method returns null if both fail. Example: a reference with Uid
    /// "AB12" and name "Totals" matches a view model with Uid "ab12" even if its name differs; with
    /// no Uid match, a view model named "totals" is returned.
    /// </summary>
    private GridOutputDocumentViewModel GetOutputDocumentSettingsOrNullByNamedReference(INamedObjectReference named_reference) => _outputDocuments.FirstOrDefault(output_document => string.Equals(output_document.Uid, named_reference.Uid, StringComparison.InvariantCultureIgnoreCase)) ?? _outputDocuments.FirstOrDefault(output_document => string.Equals(output_document.Name, named_reference.Name, StringComparison.CurrentCultureIgnoreCase));

    /// <summary>
    /// Writes every input document view model back to the profile manager in three stages: delete,
    /// then update or add, then a single SaveChanges. The stages must run in this order so that
    /// deletions and additions are committed together.
    /// </summary>
    private void SaveAllInputDocumentSettings()
    {
        // ToList iterates over a separate list, so the Delete calls inside the loop do not change
        // the sequence being enumerated.
        foreach (var input_document in _profileManager.InputDocuments.ToList())
        {
            // A stored document counts as still present when any view model has the same Uid,
            // compared ordinally and ignoring case; otherwise the user removed it and it is
            // deleted.
            if (!_inputDocuments.Any(document => string.Equals(document.Uid, input_document.Uid, StringComparison.OrdinalIgnoreCase)))
            {
                _profileManager.InputDocuments.Delete(input_document);
            }
        }

        // The stored output documents are snapshotted once here and passed to every
        // ApplySettingsToInputDocument call in the loop.
        var output_documents = _profileManager.OutputDocuments.ToArray();

        foreach (var local_document_settings in _inputDocuments)
        {
            // The Uid decides between update and create. A view model that has never been saved
            // has a Uid the store does not contain, so it takes the create path.
            if (_profileManager.InputDocuments.ContainsUid(local_document_settings.Uid))
            {
                var input_document = _profileManager.InputDocuments.ItemByUid(local_document_settings.Uid);

                ApplySettingsToInputDocument(local_document_settings, input_document, output_documents);

                _profileManager.InputDocuments.Update(input_document);
            }
            else
            {
                // New stored documents come from CreateNew and are fully filled in by
                // ApplySettingsToInputDocument before they are added.
                var input_document = GridInputDocumentConfiguration.CreateNew();

                ApplySettingsToInputDocument(local_document_settings, input_document, output_documents);

                _profileManager.InputDocuments.Add(input_document);

                // Copying the assigned Uid back means the next save finds this document through
                // ContainsUid and updates it instead of adding a duplicate.
                local_document_settings.Uid = input_document.Uid;
            }
        }

        // One commit at the end, after all Delete, Update and Add calls have been made.
        _profileManager.InputDocuments.SaveChanges();
    }

    /// <summary>
    /// Copies every document-level setting from the view model onto the stored configuration, then
    /// rebuilds its columns. The same routine serves both newly created and existing documents, so
    /// it assigns values rather than merging them.
    /// </summary>
    private void ApplySettingsToInputDocument(GridInputDocumentViewModel settings, GridInputDocumentConfiguration input_document, IEnumerable<GridOutputDocumentConfiguration> output_documents)
    {
        input_document.Name = settings.Name;
        input_document.Description = settings.Description;
        input_document.FilterTag = settings.FilterTag;
        // A view model without an output document is stored as the empty reference rather than
        // null.
        input_document.OutputDocument = settings.OutputDocument is not null ? settings.OutputDocument.ToNamedReference().AsType<GridOutputDocumentConfiguration>() : NamedObjectReference<GridOutputDocumentConfiguration>.EmptyReference;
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
        // The lookup data source and the connection profile reference are deep-cloned, so the
        // stored document does not share those objects with the view model that the form keeps
        // editing.
        input_document.DataSource = settings.LookupDataSource.DeepClone();
        input_document.SqlQuery = settings.SqlQuery;
        input_document.AlternativeConnectorId = settings.AlternativeConnectorId;
        input_document.ConnectorActionId = settings.ConnectorActionId;
        input_document.ConnectionProfileReference = settings.ConnectionProfileReference.DeepClone();
        // Connector settings are copied into the stored document's existing collection with
        // overwrite set, rather than the collection object being replaced.
        settings.ConnectorSettings.CopyItemsTo(input_document.ConnectorSettings, overwrite: true);
        input_document.XmlFilePath = settings.XmlFilePath;
        input_document.XmlXPath = settings.XmlXPath;

        // Columns are handled last, once the document-level settings are in place.
        SaveInputColumnSettings(input_document, settings);
    }

    /// <summary>
    /// Makes the stored column list the same length as the view model's list, then copies each
    /// column's settings by index. Column identity therefore comes from position, not name: moving
    /// a column in the view model moves its settings in the stored document.
    /// </summary>
    private static void SaveInputColumnSettings(GridInputDocumentConfiguration input_document, GridInputDocumentViewModel local_document_settings)
    {
        // Surplus stored columns are removed from the end. Example: 5 stored and 3 local removes
        // indexes 4 and 3, leaving 0 to 2 to be overwritten.
        while (input_document.Columns.Count > local_document_settings.Columns.Count)
        {
            input_document.Columns.RemoveAt(input_document.Columns.Count - 1);
        }

        // Missing columns are appended as blank configurations. Example: 2 stored and 4 local adds
        // two new columns at indexes 2 and 3.
        while (input_document.Columns.Count < local_document_settings.Columns.Count)
        {
            var input_column = new GridInputColumnConfiguration();
            input_document.Columns.Add(input_column);
        }

        // Existing column objects are reused, so any property not assigned in this loop keeps its
        // earlier value on those columns, while appended columns keep the defaults of a new
        // GridInputColumnConfiguration.
        for (var i = 0; i < local_document_settings.Columns.Count; i++)
        {
            var input_column = input_document.Columns[i];
            input_column.Name = local_document_settings.Columns[i].Name;
            input_column.Description = local_document_settings.Columns[i].Description;
            input_column.DisplayName = local_document_settings.Columns[i].DisplayName;
            input_column.GridBottomPattern = local_document_settings.Columns[i].GridBottomPattern;
            input_column.OutputColumnIndex = local_document_settings.Columns[i].OutputColumnIndex;
            // The view model's format type is turned into the stored cell format through
            // ToICellFormat.
            input_column.FormatType = local_document_settings.Columns[i].FormatType.ToICellFormat();
            input_column.ValueValidationType = local_document_settings.Columns[i].ValueValidationType;
            input_column.ValueValidationText = local_document_settings.Columns[i].ValueValidationText;
            input_column.IgnoreRowPattern = local_document_settings.Columns[i].IgnoreRowPattern;
            input_column.UseReplaceRegexes = local_document_settings.Columns[i].UseReplaceRegexes;
            // The view model holds the replace regexes as one string; RegexUtil parses it into
            // pairs, and the result is stored as a new list.
            input_column.ReplaceRegexes = PriraTor.Core.Common.RegexUtil.RegexPairsFromString(local_document_settings.Columns[i].ReplaceRegexes).ToList();
            input_column.WordLocations = local_document_settings.Columns[i].WordLocations;
        }
    }

    /// <summary>
    /// Writes the output document view models back using the same delete, update or add, then
    /// commit sequence as the input documents.
    /// </summary>
    private void SaveAllOutputDocumentSettings()
    {
        // Make sure we delete any deleted output documents
        foreach (var output_document in _profileManager.OutputDocuments.ToList())
        {
            if (!_outputDocuments.Any(document => string.Equals(document.Uid, output_document.Uid, StringComparison.OrdinalIgnoreCase)))
            {
                _profileManager.OutputDocuments.Delete(output_document);
            }
        }

        // Now save all of the settings for the output documents
        foreach (var local_document_settings in _outputDocuments)
        {
            // Existing documents are updated in place through ItemByUid, so the stored object
            // keeps its identity.
            if (_profileManager.OutputDocuments.ContainsUid(local_document_settings.Uid))
            {
                var output_document = _profileManager.OutputDocuments.ItemByUid(local_document_settings.Uid);

                ApplySettingsToOutputDocument(local_document_settings, output_document);

                _profileManager.OutputDocuments.Update(output_document);
            }
            else
            {
                // New documents are created, filled in, and only then added to the store.
                var output_document = GridOutputDocumentConfiguration.CreateNew();

                ApplySettingsToOutputDocument(local_document_settings, output_document);

                _profileManager.OutputDocuments.Add(output_document);

                // Writing the new Uid back lets later saves, and any reference built from this
                // view model afterwards, use the Uid the store assigned.
                local_document_settings.Uid = output_document.Uid;
            }
        }

        // Deletions, updates and additions are committed together here.
        _profileManager.OutputDocuments.SaveChanges();
    }

    /// <summary>
    /// Copies the four document-level settings, then rebuilds the columns through
    /// SaveOutputColumnSettings.
    /// </summary>
    private void ApplySettingsToOutputDocument(GridOutputDocumentViewModel settings, GridOutputDocumentConfiguration output_document)
    {
        output_document.Name = settings.Name;
        output_document.Description = settings.Description;
        output_document.AggregateRows = settings.AggregateRows;
        output_document.XmlOutputFormat = settings.XmlOutputFormat;

        // Columns are saved after the document-level properties, the same order as on the input
        // side.
        SaveOutputColumnSettings(output_document, settings);
    }
}
