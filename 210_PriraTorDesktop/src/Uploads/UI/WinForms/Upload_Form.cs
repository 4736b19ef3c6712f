/*
 * Provides the WinForms dialog for editing and running an upload configuration: a grid maps source
 * fields to target fields, and a property grid holds the upload settings. ShowUploadForm turns the
 * caller's form_state into a form mode and a set of hidden buttons, builds its helpers, and then
 * hands SetupForm to ShowOIDialog. The grid helpers look up each bound UploadFieldRow's
 * SourceField in _sourceFieldRows to decide cell colours and which cell type to use. Column widths
 * and splitter distances come from AppConfig. _ignoreColumnWidthChange guards width changes that
 * the form makes itself. IsLicensed and SetEvaluationMode together decide the status label and the
 * licensed controls.
 */
using PriraTor.Collections;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Integrations;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Kfis.Output;
using PriraTor.Uploads;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PriraTor.Desktop.Uploads.UI.WinForms
{
    ///<summary>This form is designed to supply a user interface to the <see cref="UploadConfiguration"/> class.</summary>
    internal partial class Upload_Form : FenveTia, IUploadEvents
    {
        #region UploadParams property collection

        private const string UPLOAD_PARAMS_SECTION = "";

        private const string RUN_COMMAND_SECTION = "Run Command";
        private const string COPY_TO_FOLDER_PROPERTY_ID = "CopyToFolder";

        private const string INDEX_PARAMS_SECTION = "Index File";

        private const string DOCUMENT_PARAMS_SECTION = "Document";

        private const string LOG_PARAMS_SECTION = "Log";

        private const string MARKUP_PARAMS_SECTION = "Markup";
        #endregion

        #region constructor and initialisation
        public Upload_Form(Core.Common.AppContext app_context, IEventNotifier event_notifier,
            Core.Abstractions.IMemoryServices memory_services, ILogger logger) : base(app_context, logger)
        {
            InitializeComponent();

            _eventNotifier = event_notifier;
            _memoryServices = memory_services;
            // Built once per form from the Kfis settings and the system placeholder definitions.
            // It must come after InitializeComponent, like the other assignments, because the base
            // constructor has already run by this point.
            _indexFileFieldNameService = new(app_context.AppConfig.Kfis, PriraTor.Core.Placeholders.PlaceholderDefinitions.System);
        }

        /// <summary>
        /// Reads the text box live, so the value is whatever is currently typed, with no validation
        /// or normalisation.
        /// </summary>
        public string IndexFilePath
        {
            get { return FilePath_TextBox.Text; }
        }

        /// <summary>
        /// Hidden from the designer and never serialised. Every assignment, even of the same value,
        /// calls EnableLicensedControls again, which refreshes the buttons and the status label.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsLicensed
        {
            get { return _isLicensed; }
            set
            {
                _isLicensed = value;
                EnableLicensedControls();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DocumentPathStaticValue
        {
            get { return DocumentPathStaticValue_TextBox.Text; }
            set { DocumentPathStaticValue_TextBox.Text = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int DocumentPathSource
        {
            // Returns -1 when nothing is selected, because that is what ComboBox.SelectedIndex
            // reports.
            get { return DocumentPathSource_ComboBox.SelectedIndex; }
            set
            {
                // An index out of range, such as -1 or Items.Count, is ignored silently, so the
                // previous selection stays as it was.
                if (value >= 0 && value < DocumentPathSource_ComboBox.Items.Count)
                {
                    DocumentPathSource_ComboBox.SelectedIndex = value;
                }
            }
        }

        /// <summary>
        /// Index 0 is the horizontal splitter and 1 the vertical one. Any other index returns false
        /// after logging. A distance that the SplitContainer rejects throws inside the try, so it
        /// is logged and also returns false instead of propagating.
        /// </summary>
        internal bool SetSplitterDistance(int splitter_index, int distance)
        {
            try
            {
                switch (splitter_index)
                {
                    case 0:
                        Horizontal_SplitContainer.SplitterDistance = distance;
                        break;
                    case 1:
                        Vertical_SplitContainer.SplitterDistance = distance;
                        break;
                    default:
                        _logger.LogError("'{splitter_index}' is not a valid splitter index", splitter_index);
                        return false;
                }

                return true;
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
                return false;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool MaximiseOnShow { get; set; }

        /// <summary>
        /// Saves the current value of the flag and restores it afterwards, rather than simply
        /// clearing it. A call made while the flag is already set therefore leaves it set, and
        /// width-change handling stays suppressed.
        /// </summary>
        private void FillColumnWidths(int ignore_column)
        {
            bool tmp = _ignoreColumnWidthChange;
            _ignoreColumnWidthChange = true;

            FormUtil.FillDataGridViewColumnWidths(Field_GridView, ignore_column, _logger);

            _ignoreColumnWidthChange = tmp;
        }

        private void SetSplitterDistances()
        {
            // Position i in the saved list is passed as splitter index i. Entries of zero or less
            // are skipped, so those splitters keep their designer layout. Entries past index 1
            // reach the default case of SetSplitterDistance and are logged as invalid.
            List<int> splitter_distances = _appContext.AppConfig.UploadSplitterDistances;

            for (int i = 0; i < splitter_distances.Count; ++i)
            {
                if (splitter_distances[i] > 0)
                {
                    SetSplitterDistance(i, splitter_distances[i]);
                }
            }
        }
        private void SetColumnWidths()
        {
            // Pads the saved list with zeros to match the column count and replaces any
            // non-positive entry with that column's MinimumWidth. For example, saved [120, 0] with
            // four columns becomes [120, 0, 0, 0]. Entries 1 to 3 then take each column's minimum,
            // and entry 0 stays at 120.
            _columnWidths = _appContext.AppConfig.UploadColumnWidths;

            while (_columnWidths.Count < Field_GridView.Columns.Count)
            {
                _columnWidths.Add(0);
            }

            for (int i = 0; i < Field_GridView.Columns.Count; i++)
            {
                if (_columnWidths[i] <= 0)
                {
                    _columnWidths[i] = Field_GridView.Columns[i].MinimumWidth;
                }

                Field_GridView.Columns[i].Width = _columnWidths[i];
            }
        }
        private void EnableIndexFileGroupBox(string source_type)
        {
            // The comparison is exact and case-sensitive. Anything other than "File", including
            // "Folder" or null, disables the input file group box.
            if (source_type == "File")
            {
                File_GroupBox.Enabled = true;
                File_GroupBox.Text = "Input File";
            }
            else
            {
                File_GroupBox.Enabled = false;
                File_GroupBox.Text = "Input File (Disabled while index file source type is set to Folder)";
            }
        }

        private void UpdateIndexProperties()
        {
            try
            {
                // CSV sources show the field count and delimiter properties, and XML sources show
                // the record mapping instead. Any other file type leaves visibility unchanged. An
                // exception is logged and swallowed, so toggles after the failing one are skipped.
                switch (_currentInputSource.FileType)
                {
                    case UploadSourceFileTypes.CsvFile:
                        Upload_PropertyGrid["Field Count Override"].Visible = true;
                        Upload_PropertyGrid["Field Delimiter"].Visible = true;
                        Upload_PropertyGrid["XmlRecordMapping"].Visible = false;
                        break;
                    case UploadSourceFileTypes.XmlFile:
                        Upload_PropertyGrid["Field Count Override"].Visible = false;
                        Upload_PropertyGrid["Field Delimiter"].Visible = false;
                        Upload_PropertyGrid["XmlRecordMapping"].Visible = true;
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
            }
        }

        private void SetMarkupPropertiesEnabled(bool enabled_value)
        {
            // All nine markup properties are switched together. The keys are literal strings that
            // must match the property IDs declared further down.
            Upload_PropertyGrid["MarkupText"].Enabled = enabled_value;
            Upload_PropertyGrid["MarkupFontName"].Enabled = enabled_value;
            Upload_PropertyGrid["MarkupFontSize"].Enabled = enabled_value;
            Upload_PropertyGrid["MarkupFontStyle"].Enabled = enabled_value;
            Upload_PropertyGrid["MarkupForeColour"].Enabled = enabled_value;
            Upload_PropertyGrid["MarkupBackColour"].Enabled = enabled_value;
            Upload_PropertyGrid["MarkupPage"].Enabled = enabled_value;
            Upload_PropertyGrid["MarkupHorizontalJustification"].Enabled = enabled_value;
            Upload_PropertyGrid["MarkupVerticalJustification"].Enabled = enabled_value;
        }

        private void UpdateReverseFileIcon()
        {
            // The icon follows the ReadBackwards flag. The resource stream is disposed when the
            // method returns, after the Icon has been constructed from it. Invalidate makes the
            // button repaint with the new icon.
            string resource_name = _currentInputSource.ReadBackwards ? "PriraTor.Desktop.Resources.Icons.SortUp.ico" : "PriraTor.Desktop.Resources.Icons.SortDown.ico";
            using var stream = ResourceLoader.GetResourceStream(resource_name);
            ReverseFile_Button.Icon = new(stream);
            ReverseFile_Button.Invalidate();
        }
        #endregion

        #region Grid
        private void ColourGridRow(int row_index)
        {
            try
            {
                // Only the upper bound is checked. A negative index throws in the Rows indexer,
                // and the catch logs it as an invalid row.
                if (row_index < Field_GridView.Rows.Count)
                {
                    DataGridViewRow row = Field_GridView.Rows[row_index];

                    // SourceField is used as the position in _sourceFieldRows, and that row's
                    // ValueType chooses the colouring. The Mandatory flag picks the mandatory or
                    // normal variant of each style.
                    UploadFieldRow field_row = (UploadFieldRow)row.DataBoundItem;

                    switch (_sourceFieldRows[field_row.SourceField].ValueType)
                    {
                        // Ignored fields get the ignored style on every coloured cell, and any
                        // static value is cleared.
                        case UploadFieldSources.Ignore:
                            CellColourStyle cell_style = field_row.Mandatory ? IGNORED_MANDATORY_CELL_STYLE : IGNORED_CELL_STYLE;
                            row.DefaultCellStyle.BackColor = cell_style.BackColour;
                            row.DefaultCellStyle.ForeColor = cell_style.ForeColour;
                            row.Cells[SOURCE_FIELD_COLUMN_NAME].Style.BackColor = cell_style.BackColour;
                            row.Cells[SOURCE_FIELD_COLUMN_NAME].Style.ForeColor = cell_style.ForeColour;
                            row.Cells[STATIC_VALUE_COLUMN_NAME].Style.BackColor = cell_style.BackColour;
                            row.Cells[STATIC_VALUE_COLUMN_NAME].Style.ForeColor = cell_style.ForeColour;
                            row.Cells[INPUT_MAPPING_COLUMN_NAME].Style.BackColor = cell_style.BackColour;
                            row.Cells[INPUT_MAPPING_COLUMN_NAME].Style.ForeColor = cell_style.ForeColour;
                            row.Cells[STATIC_VALUE_COLUMN_NAME].Value = string.Empty;
                            break;
                        case UploadFieldSources.NotUsed:
                        // These source types keep the static value and mark only the input mapping
                        // cell with the mapped style.
                        case UploadFieldSources.IncomingMapping:
                        case UploadFieldSources.StaticValue:
                        case UploadFieldSources.UploadValue:
                            CellColourStyle cell_style2 = field_row.Mandatory ? DEFAULT_MANDATORY_CELL_STYLE : DEFAULT_CELL_STYLE;
                            row.DefaultCellStyle.BackColor = cell_style2.BackColour;
                            row.DefaultCellStyle.ForeColor = cell_style2.ForeColour;
                            row.Cells[SOURCE_FIELD_COLUMN_NAME].Style.BackColor = cell_style2.BackColour;
                            row.Cells[SOURCE_FIELD_COLUMN_NAME].Style.ForeColor = cell_style2.ForeColour;
                            row.Cells[STATIC_VALUE_COLUMN_NAME].Style.BackColor = cell_style2.BackColour;
                            row.Cells[STATIC_VALUE_COLUMN_NAME].Style.ForeColor = cell_style2.ForeColour;
                            row.Cells[INPUT_MAPPING_COLUMN_NAME].Style.BackColor = MAPPED_VALUE_CELL_STYLE.BackColour;
                            row.Cells[INPUT_MAPPING_COLUMN_NAME].Style.ForeColor = MAPPED_VALUE_CELL_STYLE.ForeColour;
                            break;
                        // For input mapping, both the static value and input mapping cells are
                        // shown as mapped, and the static value is cleared.
                        case UploadFieldSources.InputMapping:
                            CellColourStyle cell_style3 = field_row.Mandatory ? DEFAULT_MANDATORY_CELL_STYLE : DEFAULT_CELL_STYLE;
                            row.DefaultCellStyle.BackColor = cell_style3.BackColour;
                            row.DefaultCellStyle.ForeColor = cell_style3.ForeColour;
                            row.Cells[SOURCE_FIELD_COLUMN_NAME].Style.BackColor = cell_style3.BackColour;
                            row.Cells[SOURCE_FIELD_COLUMN_NAME].Style.ForeColor = cell_style3.ForeColour;
                            row.Cells[STATIC_VALUE_COLUMN_NAME].Style.BackColor = MAPPED_VALUE_CELL_STYLE.BackColour;
                            row.Cells[STATIC_VALUE_COLUMN_NAME].Style.ForeColor = MAPPED_VALUE_CELL_STYLE.ForeColour;
                            row.Cells[INPUT_MAPPING_COLUMN_NAME].Style.BackColor = MAPPED_VALUE_CELL_STYLE.BackColour;
                            row.Cells[INPUT_MAPPING_COLUMN_NAME].Style.ForeColor = MAPPED_VALUE_CELL_STYLE.ForeColour;
                            row.Cells[STATIC_VALUE_COLUMN_NAME].Value = string.Empty;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    _logger.LogWarning("'{row_index}' is not a valid row", row_index);
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning("'{row_index}' is not a valid row", row_index);
                _logger.LogError("{ex}", e);
            }
        }

        private void AdjustFieldValueCell(int row_index)
        {
            // Nothing guards this lookup. The caller must pass a valid row index whose bound item
            // is an UploadFieldRow, because the as-cast yields null otherwise and the next line
            // then throws.
            UploadFieldRow tmp_row = Field_GridView.Rows[row_index].DataBoundItem as UploadFieldRow;

            // A browse cell goes into the field value column only when the source is an incoming
            // mapping with StaticLookup set. Every other case gets a plain text cell.
            if (_sourceFieldRows[tmp_row.SourceField].ValueType == UploadFieldSources.IncomingMapping && tmp_row.StaticLookup)
            {
                Field_GridView.ReplaceCell(_staticValueColumn.Index, row_index, new DataGridViewBrowseCell());
            }
            else
            {
                Field_GridView.ReplaceCell(_staticValueColumn.Index, row_index, new DataGridViewTextBoxCell());
            }
        }

        private static void ScrollGridSoRowVisible(DataGridView data_grid, int row_index)
        {
            // For example, if the first displayed row is 10 and five rows fit, row 7 scrolls to
            // the top. Row 20 is past 14, so the first displayed row becomes 20 − 4 = 16, which
            // puts row 20 at the bottom. Rows 10 to 14 cause no scroll.
            if (row_index < data_grid.FirstDisplayedScrollingRowIndex)
            {
                data_grid.FirstDisplayedScrollingRowIndex = row_index;
            }
            else if (row_index > (data_grid.FirstDisplayedScrollingRowIndex + data_grid.DisplayedRowCount(false) - 1))
            {
                data_grid.FirstDisplayedScrollingRowIndex = row_index - (data_grid.DisplayedRowCount(false) - 1);
            }
        }

        private void ApplySavedColumnWidths()
        {
            // A null list means SetColumnWidths has not run, and nothing changes. Saved entries
            // beyond the column count, and zero entries, are skipped.
            if (_columnWidths != null)
            {
                // Store default minimum column widths
                int[] minimumWidths = new int[Field_GridView.Columns.Count];
                for (int i = 0; i < Field_GridView.Columns.Count; i++)
                {
                    // The minimums are captured first so the final loop can put back the designer
                    // values after the saved widths have been pinned.
                    minimumWidths[i] = Field_GridView.Columns[i].MinimumWidth;
                }

                // Set saved widths and minimum widths to the same value temporarily
                for (int i = 0; i < _columnWidths.Count; i++)
                {
                    if (i < Field_GridView.Columns.Count && _columnWidths[i] > 0 &&
                        Field_GridView.Columns[i].Resizable != DataGridViewTriState.False) // Don't set widths for hidden columns
                    {
                        Field_GridView.Columns[i].Width = _columnWidths[i];
                        Field_GridView.Columns[i].MinimumWidth = _columnWidths[i];
                    }
                }

                // Restore default minimum widths to allow user to resize back to default
                for (int i = 0; i < Field_GridView.Columns.Count; i++)
                {
                    Field_GridView.Columns[i].MinimumWidth = minimumWidths[i];
                }
            }
        }
        #endregion

        #region Licensing and display
        /// <summary>
        /// Changes the title and shows the status label. The flag it sets makes
        /// EnableLicensedControls keep the label visible even when licensed. It always returns
        /// true.
        /// </summary>
        public bool SetEvaluationMode()
        {
            Text = "PriraTor - Upload Admin (*** Enabled for Evaluation ***)";
            Evaluation_ToolStripStatusLabel.Visible = true;
            _enabledForEvaluation = true;
            return true;
        }

        private void EnableLicensedControls()
        {
            try
            {
                SetButtonsStatus(true, false);
                FileContents_TextBox.Enabled = _isLicensed;
                // The label text follows the licence. It is shown when the form is in evaluation
                // mode or not licensed. A licensed form outside evaluation mode hides it.
                Evaluation_ToolStripStatusLabel.Text = _isLicensed
                    ? "*** Enabled For Evaluation ***"
                    : "*** Not Licensed to Upload to this Integration type ***";
                Evaluation_ToolStripStatusLabel.Visible = _enabledForEvaluation || !_isLicensed;
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
            }
        }

        public DialogResult ShowUploadForm(IWin32Window owner, int form_state, bool auto_run_upload, bool close_on_completion)
        {
            // Only states 2 and 4 have their own modes. Every other value, including 3 and
            // anything above 4, runs as Default.
            switch (form_state)
            {
                case 2:
                    _formMode = UploadFormModes.UploadTypeLocked;
                    break;
                case 4:
                    _formMode = UploadFormModes.RunUploadOnly;
                    break;
                default:
                    _formMode = UploadFormModes.Default;
                    break;
            }

            // These helpers are created on each show rather than in the constructor, so they use
            // the app context as it stands at that moment.
            _connectionProfilesHelper = new ConnectionProfilesUIHelper(_appContext);
            _autoRunOnShow = auto_run_upload;
            _closeOnCompletion = close_on_completion;
            _itemProgressFactory = new WinFormsItemProgressFactory(WinFormsProgressManager.Instance, this, _logger);

            // The thresholds add up. State 1 hides Delete. State 2 also hides New, Copy and
            // Rename. State 3 also hides OK and Apply and relabels Cancel as Close. State 4 or
            // higher also disables the upload selector. Zero or negative values hide nothing.
            if (form_state > 0)
            {
                Delete_Button.Visible = false;

                if (form_state > 1)
                {
                    New_Button.Visible = false;
                    Copy_Button.Visible = false;
                    Rename_Button.Visible = false;

                    if (form_state > 2)
                    {
                        OK_Button.Visible = false;
                        Apply_Button.Visible = false;
                        Cancel_Button.Text = "&Close";

                        if (form_state > 3)
                        {
                            Upload_ComboBox.Enabled = false;
                        }
                    }
                }
            }

            // SetupForm is passed as a Func<bool> for ShowOIDialog to use, and its DialogResult is
            // returned to the caller unchanged.
            return ShowOIDialog(owner, new Func<bool>(SetupForm), null);
        }
        #endregion

        #region Form level events

        private readonly string[] WINDOW_STATE_NAMES = { "Hide", "Show" };

        /// <summary>
        /// "File" is the same literal that EnableIndexFileGroupBox tests for when it enables the
        /// input file group box.
        /// </summary>
        private readonly string[] SOURCE_TYPES = { "File", "Folder" };

        private readonly string[] FILE_FORMATS = { "Ignore - Use Existing", "TIF", "PDF Image Only", "PDF Text Searchable" };
        /// <summary>
        /// Both entries also appear in FILE_FORMATS.
        /// </summary>
        private readonly string[] PDF_FILE_FORMATS = { "PDF Image Only", "PDF Text Searchable" };
        /// <summary>
        /// Holds the list taken from AppConfig.UploadColumnWidths by SetColumnWidths. It is padded
        /// there to the column count and read again by ApplySavedColumnWidths.
        /// </summary>
        private List<int> _columnWidths;
        /// <summary>
        /// Set only for the duration of FillColumnWidths, so that widths the form assigns itself
        /// are not handled as user changes.
        /// </summary>
        private bool _ignoreColumnWidthChange;

        private bool _allowCustomFields;
        private bool _loadingFieldData;
        private bool _refreshingSettings;
        private bool _configureSmtpWarningShown;
        private IIntegrationWrapper _currentIntegration;
        private IIntegrationUploadProvider _uploadActionProvider;

        private IUploadIndexRecord _rootIndexRecord;
        private IUploadIndexRecord _parentIndexRecord;

        private InputSourceParams _currentInputSource;

        /// <summary>
        /// Indexed by UploadFieldRow.SourceField in ColourGridRow and AdjustFieldValueCell, so each
        /// row's SourceField must be a valid position in this list.
        /// </summary>
        private BindingList<SourceFieldRow> _sourceFieldRows;

        private UploadFieldRow _rootFieldRow;
        private UploadFieldRow _parentFieldRow;
        private bool _enabledForEvaluation;
        private bool _isLicensed;

        // Editable Vars
        private UploadConfiguration _upload;
        private IIntegrationSettings _currentConnectionSettings;
        private IIntegrationSettings _connectionProfileSettings;
        private IIntegrationSettings _localConnectionSettings;
        private IIntegrationSettings _uploadOutputSettings;
        private string _fallBackBrowsePath = string.Empty;
        private string _uploadLogPath = string.Empty;
        private UploadFormModes _formMode;
        private IntegrationAuthenticationDialogPresenter _authenticationPresenter;
        private ConnectionProfilesUIHelper _connectionProfilesHelper;
        private Dictionary<string, ConnectionProfileItem> _connectionProfileItems;
        private bool _haltUpload;
        private bool _autoRunOnShow;
        private bool _closeOnCompletion;
        private bool _uploadIsRunning;
        private UploadConditionConfiguration _uploadCondition;
        private bool _isLoadingProperties;
        // ReSharper disable once InconsistentNaming
        private bool _isValidUploadTarget;
        private bool _updatingProperties;
        private IItemProgressFactory _itemProgressFactory;
        /// <summary>
        /// These three are assigned once in the constructor and never replaced.
        /// </summary>
        private readonly IEventNotifier _eventNotifier;
        private readonly Core.Abstractions.IMemoryServices _memoryServices;
        private readonly IndexFileFieldNameService _indexFileFieldNameService;

        private const string CONNECTION_PREFIX = "Connection.";
        private const string UPLOAD_PREFIX = "Upload.";
        #endregion

        #region Property Grid Action Methods


        private const string CHECKED_PROPERTY_TEXT = "Yes";
        private const string UNCHECKED_PROPERTY_TEXT = "No";

        // InputParams properties
        private readonly string[] INDEX_FILE_TYPES = { "CSV", "XML" };
        private const string CSV_INDEX_FILE_TYPE = "CSV";
        private const string XML_INDEX_FILE_TYPE = "XML";
        private const string UPLOAD_TO_PROPERTY_ID = "Upload to";

        private const string ACTION_TYPE_PROPERTY_ID = "ActionType";

        private const string CONNECTION_PROFILE_PROPERTY_ID = "Connection Profile";

        private const string DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID = "Dynamic Connection Profile Name";

        private const string MANAGE_OAUTH_TOKEN_PROPERTY_ID = "ManageOAuthToken";

        private const string INDEX_FILE_TYPE_PROPERTY_ID = "IndexFileType";

        /// <summary>
        /// Has the same value as the literal key used in UpdateIndexProperties. Changing one
        /// without the other breaks the visibility toggle.
        /// </summary>
        private const string XML_RECORD_MAPPING_PROPERTY_ID = "XmlRecordMapping";

        private const string UPLOAD_CONDITION_PROPERTY_ID = "UploadCondition";

        /// <summary>
        /// The IDs from MarkupText onward match the literal keys in SetMarkupPropertiesEnabled, so
        /// any rename has to be made in both places.
        /// </summary>
        private const string USE_MARKUP_PROPERTY_ID = "UseMarkup";
        private const string MARKUP_TEXT_PROPERTY_ID = "MarkupText";
        private const string FONT_NAME_PROPERTY_ID = "MarkupFontName";
        private const string FONT_SIZE_PROPERTY_ID = "MarkupFontSize";
        private const string FONT_STYLE_PROPERTY_ID = "MarkupFontStyle";
        private const string MARKUP_FORE_COLOUR_ID = "MarkupForeColour";
        private ValueMapper<MarkupForeColours, string> _markupForeColourMapper;
        private const string MARKUP_BACK_COLOUR_ID = "MarkupBackColour";
        private const string MARKUP_PAGE_PROPERTY_ID = "MarkupPage";
        private const string HORIZONTAL_ALIGN_PROPERTY_ID = "MarkupHorizontalJustification";
        private const string VERTICAL_ALIGN_PROPERTY_ID = "MarkupVerticalJustification";

        /// <summary>
        /// The column name constants below serve as cell keys in ColourGridRow. Changing a value
        /// without renaming the grid column makes those lookups fail.
        /// </summary>
        private const string SOURCE_FIELD_COLUMN_NAME = "Source Field";
        private DataGridViewComboBoxColumn _sourceFieldColumn;

        private const string STATIC_VALUE_COLUMN_NAME = "Field Value";
        private DataGridViewTextBoxColumn _staticValueColumn;

        private const string INPUT_MAPPING_COLUMN_NAME = "Input Mapping";
        private DataGridViewTextBoxColumn _inputMappingColumn;

        private const string TARGET_FIELD_COLUMN_NAME = "Target Field";
        private DataGridViewTextBoxColumn _targetFieldColumn;

        private const string FIELD_TYPE_COLUMN_NAME = "Type";
        private DataGridViewComboBoxColumn _fieldTypeColumn;

        private const string MANDATORY_COLUMN_NAME = "Mandatory";
        private DataGridViewCheckBoxColumn _mandatoryColumn;

        private const string MAXIMUM_LENGTH_COLUMN_NAME = "Max. Length";
        private DataGridViewTextBoxColumn _maximumLengthColumn;
        private DataGridViewTextBoxColumn _viewGroupColumn;
        #endregion

        #region Controls
        private IContainer components;
        internal ToolStripProgressBar Upload_ToolStripProgressBar;
        /// <summary>
        /// Properties are reached by their string ID through this grid's indexer, as in
        /// UpdateIndexProperties and SetMarkupPropertiesEnabled.
        /// </summary>
        internal PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid Upload_PropertyGrid;
        internal IconButton Rename_Button;
        internal IconButton New_Button;
        internal IconButton Copy_Button;
        internal IconButton Delete_Button;
        internal Button OK_Button;
        internal Button Apply_Button;
        internal Button Cancel_Button;
        internal ComboBox Upload_ComboBox;
        internal IconButton Run_Button;
        internal IconButton Stop_Button;
        internal IconButton AddField_Button;
        internal IconButton RemoveField_Button;
        internal IconButton ViewLog_Button;
        internal Button AutoPopulate_Button;
        internal Button RemoveCustomFields_Button;
        #endregion
    }
}
