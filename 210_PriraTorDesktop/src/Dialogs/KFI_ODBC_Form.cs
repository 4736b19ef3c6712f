/*
 * Edits one KFI field's lookup settings in a modal dialog. ShowOdbcForm stores the KFI, field,
 * OdbcLookupSettings and FormSettings in fields, then hands LoadSettings to ShowOIDialog.
 * LoadSettings copies the settings into the controls and builds the WPF connection editor
 * presenter. SaveSettings writes the controls back into _lookupSettings and runs before OK, Test
 * and Configure Search act. The lookup-type radio buttons drive SetupConnectorSettings, which
 * relabels the SQL box and shows or enables the panels each type uses. Test runs the saved
 * settings through KfiOdbc and shows a status line plus rows, a BLOB image or a launched URL.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Collections;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Data;
using PriraTor.Core.Documents.ImportRendering;
using PriraTor.Core.Integrations;
using PriraTor.Core.IO;
using PriraTor.Core.Kfis.Odbc;
using PriraTor.Core.Text.Placeholders;
using PriraTor.Data;
using PriraTor.Data.CsvDb;
using PriraTor.IO;
using PriraTor.Placeholders;
using PriraTor.Desktop;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Kfis.UI;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.UI.Wpf.DataSourceConnectionEditor;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Kfis.Data;
using PriraTor.Windows.Native;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs
{
    /// <summary>
    /// The interface is implemented explicitly by CreateIntegrationContext near the end. The form
    /// passes itself as an argument to the DataSourceConnectionEditorPresenter it builds in
    /// LoadSettings.
    /// </summary>
    internal class KFI_ODBC_Form : FenveTia, IDataSourceQueryEditorPresenter
    {
        #region constants
        /// <summary>
        /// Prefixed to the warnings logged by OK_Button_Click, TestSettings and
        /// SetupConnectorSettings.
        /// </summary>
        private const string MODULE_NAME = "KFI ODBC Form";
        #endregion

        #region settings
        /// <summary>
        /// Options supplied by the caller of ShowOdbcForm. FormTitle becomes the window text.
        /// EnableLookupTypes decides which radio buttons are enabled in LoadSettings.
        /// SetupConnectorSettings ANDs the three booleans with the current lookup type.
        /// </summary>
        internal class FormSettings
        {
            public string FormTitle { get; set; }
            /// <summary>
            /// Checked with Contains for every lookup type. A type missing here disables its radio
            /// button, but ConnectorOption can still check that button if the stored LookupType
            /// names it.
            /// </summary>
            public OdbcLookupTypes[] EnableLookupTypes { get; set; }
            /// <summary>
            /// Only matters for ReturnValueByPlaceholder, the one type whose case in
            /// SetupConnectorSettings enables the output parameter panel.
            /// </summary>
            public bool EnableOutputParameter { get; set; }
            /// <summary>
            /// Only matters for ReturnValueByPlaceholder. It controls whether Fallback_TextBox is
            /// visible and whether its text can enable Configure Search.
            /// </summary>
            public bool AllowFallbackSearch { get; set; }
            /// <summary>
            /// Only matters for ReturnValueByPlaceholder and UserSearch, the two types that show
            /// the Field Value Override panel.
            /// </summary>
            public bool EnableFieldValueOverride { get; set; }
        }
        #endregion

        #region fields

        /// <summary>
        /// The KFI configuration that this ODDBC lookup form has been opened for
        /// </summary>
        private KfiConfiguration _currentKfi;

        /// <summary>
        /// The current KFI field we are configuring a lookup for
        /// </summary>
        private KfiFieldConfiguration _currentField;

        /// <summary>
        /// The ODBC lookup settings for the current active field
        /// </summary>
        private OdbcLookupSettings _lookupSettings;

        /// <summary>
        /// The settings that determine how this form appears and behaves
        /// </summary>
        private FormSettings _formOptions;

        /// <summary>
        /// Set by ShowOdbcForm. It is passed on to the search configuration dialog, the lookup
        /// handler factory used by Test, the image lookup, and CreateIntegrationContext.
        /// </summary>
        private PlaceholderReplacer _placeholderReplacer;

        /// <summary>
        /// Used only when a BLOB is rendered during Test, where it is wrapped for WinForms against
        /// this window's handle.
        /// </summary>
        private IItemProgressFactory _itemProgressFactory;

        /// <summary>
        /// A reference to the global default lookups
        /// </summary>
        private CsvDatabase _lookupsCache;

        /// <summary>
        /// True for the whole of LoadSettings. While it is set, the radio and checkbox handlers do
        /// nothing as controls are filled, and LoadSettings applies the layout once at its end.
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// Built in LoadSettings and used both ways. The enum indexer gives the combo text on load,
        /// and the string indexer turns the combo text back into an enum on save. Only Text,
        /// Varchar and Int are mapped.
        /// </summary>
        private ValueMapper<OdbcParameterTypes, string> _dbParameterTypesMapper;

        /// <summary>
        /// Created in LoadSettings from the stored DataSource. Its Save result and
        /// SelectedConnectorId are read by SaveSettings, UpdateConnectionOptions and
        /// DataSourceSupportsBlobs, so none of these can run before LoadSettings.
        /// </summary>
        private DataSourceConnectionEditorPresenter _connectionSettingsPresenter;
        /// <summary>
        /// Given to KfiOdbc when Test looks up an image by placeholder.
        /// </summary>
        private readonly IEventNotifier _eventNotifier;
        #endregion fields

        #region properties

        /// <summary>
        /// The getter reads the radio buttons in a fixed order and returns the first checked one;
        /// if none is checked it returns Disabled. The setter checks exactly the matching button,
        /// unchecks the rest, and enables the image options and Configure Search only for their own
        /// types. For example, setting UserSearch leaves only UserSearch_RadioButton checked,
        /// enables Configure Search and disables the image panel.
        /// </summary>
        private OdbcLookupTypes ConnectorOption
        {
            get
            {
                if (Disabled_RadioButton.Checked) return OdbcLookupTypes.Disabled;
                if (BuildListOnce_RadioButton.Checked) return OdbcLookupTypes.BuildListOnce;
                if (BuildListKFIStartup_RadioButton.Checked) return OdbcLookupTypes.BuildListKFI;
                if (BuildListDocument_RadioButton.Checked) return OdbcLookupTypes.BuildListDoc;
                if (ReturnValueByPlaceHolder_RadioButton.Checked) return OdbcLookupTypes.ReturnValueByPlaceholder;
                if (UserSearch_RadioButton.Checked) return OdbcLookupTypes.UserSearch;
                if (ReturnImageByPlaceHolder_RadioButton.Checked) return OdbcLookupTypes.ReturnImageByPlaceholder;

                // Default to Disabled
                return OdbcLookupTypes.Disabled;
            }
            // Each assignment that changes a Checked value raises that button's CheckedChanged
            // handler. Outside LoadSettings, those handlers call SetupConnectorSettings.
            set
            {
                Disabled_RadioButton.Checked = (value == OdbcLookupTypes.Disabled);
                BuildListOnce_RadioButton.Checked = (value == OdbcLookupTypes.BuildListOnce);
                BuildListKFIStartup_RadioButton.Checked = (value == OdbcLookupTypes.BuildListKFI);
                BuildListDocument_RadioButton.Checked = (value == OdbcLookupTypes.BuildListDoc);
                ReturnValueByPlaceHolder_RadioButton.Checked = (value == OdbcLookupTypes.ReturnValueByPlaceholder);
                ReturnImageByPlaceHolder_RadioButton.Checked = (value == OdbcLookupTypes.ReturnImageByPlaceholder);
                ImageRetrievalOptions_FlowLayoutPanel.Enabled = (value == OdbcLookupTypes.ReturnImageByPlaceholder);
                UserSearch_RadioButton.Checked = (value == OdbcLookupTypes.UserSearch);
                ConfigureSearch_Button.Enabled = (value == OdbcLookupTypes.UserSearch);
            }
        }

        #endregion properties

        #region constructor
        /// <summary>
        /// Only the notifier is stored here. The KFI, field, settings and options fields stay null
        /// until ShowOdbcForm runs, and LoadSettings, SaveSettings and SetupConnectorSettings
        /// depend on them, so the form must be shown through ShowOdbcForm.
        /// </summary>
        public KFI_ODBC_Form(PriraTor.Core.Common.AppContext app_context, IEventNotifier event_notifier, ILogger logger) : base(app_context, logger)
        {
            _eventNotifier = event_notifier;
            InitializeComponent();
        }

        #endregion constructor

        #region events

        /// <summary>
        /// OK requires SQL text unless Disabled is selected, then saves. For UserSearch the field's
        /// search columns must include at least one searchable, one shown in results and one
        /// included in output; otherwise the lookup is switched to Disabled and saved. DialogResult
        /// is set only at the end, so every early return keeps the dialog open.
        /// </summary>
        private void OK_Button_Click(Object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(SQLStatement_TextBox.Text) || Disabled_RadioButton.Checked)
            {
                // A false result means the connection presenter rejected its settings or saving
                // threw. The dialog stays open so the user can correct it.
                if (!SaveSettings())
                {
                    return;
                }

                if (ConnectorOption == OdbcLookupTypes.UserSearch)
                {
                    var columnsSearchable = 0;
                    var columnsResults = 0;
                    var columnsOutput = 0;

                    // These columns are the ones Configure Search writes through
                    // ApplyToDbSearchColumns. A field that was never configured has no qualifying
                    // columns, and all three counts stay 0.
                    for (var arrayIndex = 0; arrayIndex < _currentField.DbSearch.Columns.Count; arrayIndex++)
                    {
                        if (_currentField.DbSearch.Columns[arrayIndex].AllowSearching) columnsSearchable += 1;
                        if (_currentField.DbSearch.Columns[arrayIndex].ShowInResults) columnsResults += 1;
                        if (_currentField.DbSearch.Columns[arrayIndex].IncludeInOutput) columnsOutput += 1;
                    }

                    if (ConnectorOption == OdbcLookupTypes.UserSearch)
                    {
                        // Example: with three columns, two searchable, one shown in results and
                        // none included in output, columnsOutput is 0. The lookup is then
                        // disabled.
                        if (columnsSearchable == 0 || columnsResults == 0 || columnsOutput == 0)
                        {
                            _logger.LogWarning(MODULE_NAME + ": OK_Button_Click - Disabling lookup as search columns are not properly configured");
                            MessageBox.Show("Disabling lookup as search columns are not properly configured. \nPress Configure Search to set the search columns.", "Lookup Disabled");
                            // Switching to Disabled raises the radio handlers. The second
                            // SaveSettings stores Disabled as LookupType, and the return leaves
                            // the dialog open so the user sees the change.
                            ConnectorOption = OdbcLookupTypes.Disabled;
                            SaveSettings();
                            return;
                        }
                    }
                }


                // OK_Button has no designer DialogResult, so this assignment is what closes the
                // modal form. ShowOdbcForm then returns true.
                DialogResult = DialogResult.OK;
            }
            else
            {
                //mandatory field
                _logger.LogWarning(MODULE_NAME + ": ODBC SQL Statement must not be blank");
                MessageBox.Show("ODBC SQL Statement must not be blank.");
                SQLStatement_TextBox.Focus();
            }
        }


        /// <summary>
        /// Each radio handler passes its own fixed lookup type, whether its button was just checked
        /// or unchecked. All of them are skipped while LoadSettings is filling the form.
        /// </summary>
        private void UserSearch_RadioButton_CheckedChanged(Object sender, EventArgs e)
        {
            if (!_isLoading)
                SetupConnectorSettings(OdbcLookupTypes.UserSearch);
        }

        private void ReturnImageByPlaceHolder_RadioButton_CheckedChanged(Object sender, EventArgs e)
        {
            if (!_isLoading)
                SetupConnectorSettings(OdbcLookupTypes.ReturnImageByPlaceholder);
        }

        private void Disabled_RadioButton_CheckedChanged(Object sender, EventArgs e)
        {
            if (!_isLoading)
                SetupConnectorSettings(OdbcLookupTypes.Disabled);
        }

        private void BuildListOnce_RadioButton_CheckedChanged(Object sender, EventArgs e)
        {
            if (!_isLoading)
                SetupConnectorSettings(OdbcLookupTypes.BuildListOnce);
        }

        private void BuildListKFIStartup_RadioButton_CheckedChanged(Object sender, EventArgs e)
        {
            if (!_isLoading)
                SetupConnectorSettings(OdbcLookupTypes.BuildListKFI);
        }

        private void BuildListDocument_RadioButton_CheckedChanged(Object sender, EventArgs e)
        {
            if (!_isLoading)
                SetupConnectorSettings(OdbcLookupTypes.BuildListDoc);
        }

        private void ReturnValueByPlaceHolder_RadioButton_CheckedChanged(Object sender, EventArgs e)
        {
            if (!_isLoading)
                SetupConnectorSettings(OdbcLookupTypes.ReturnValueByPlaceholder);
        }


        /// <summary>
        /// Saves first so that _lookupSettings holds the current table name and connection.
        /// DbSearchSettings.CreateFromOdbcLookupSettings reads them to build the search setup.
        /// Either the SQL box (the table or view name under UserSearch) or the fallback box must
        /// contain text.
        /// </summary>
        private void ConfigureSearch_Button_Click(Object sender, EventArgs e)
        {
            try
            {
                // Make sure SQL Statement has been entered
                SaveSettings();

                if (string.IsNullOrEmpty(SQLStatement_TextBox.Text) && string.IsNullOrEmpty(Fallback_TextBox.Text))
                {
                    MessageBox.Show("SQL Statement is a mandatory field.");
                    SQLStatement_TextBox.Focus();
                    return;
                }

                // Both disposables are scoped to the child dialog and are released as soon as it
                // closes.
                using (new TransparentWindowEffect(Handle, 0))
                using (var frmSettings = new DBSearchConfig_Form(_appContext, _logger))
                {
                    var widgetSettings = DbSearchSettings.CreateFromOdbcLookupSettings(_currentField, _lookupSettings);

                    // OK copies the edited search settings onto _currentField.DbSearch, which
                    // OK_Button_Click later counts. Retry reports that columns could not be read.
                    // Any other result discards the edits.
                    var result = frmSettings.ShowDialog(_owner, widgetSettings, _placeholderReplacer, _appContext);

                    if (result == DialogResult.OK)
                    {
                        widgetSettings.ApplyToDbSearchColumns(_currentField.DbSearch);
                    }
                    else if (result == DialogResult.Retry)
                    {
                        //failed to retrieve the columns so either table name and/or odbc settings are invalid.
                        MessageBox.Show("Unable to display the Configure Search page. \n\nPlease check the supplied table name and ODBC settings.", "Invalid Table/View", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures here are only logged; the user sees no message.
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// The button is enabled only for the CsvLookups connector, via UpdateConnectionOptions.
        /// The shared lookups cache is reloaded before the editor opens. Invalid tables are
        /// reported first, but they do not stop the editor. The finally block restores the cursor
        /// on every path, including the early return.
        /// </summary>
        private void EditLookups_Button_Click(Object sender, EventArgs e)
        {
            _logger.LogInformation("Fetching Cached Lookups");

            this.SetWaitCursor();

            try
            {
                // The null-conditional comparison treats a missing cache the same as a failed
                // Load, so both fall to the error branch.
                if (_lookupsCache?.Load() == true )
                {
                    if (_lookupsCache.InvalidTables.Any())
                        LookupsEditorUtil.ShowInvalidLookupsMessage(_lookupsCache.InvalidTables);

                    _logger.LogInformation("Showing Lookups Form");

                    using (new TransparentWindowEffect(Handle, 0))
                    using (var frmLookup = new Lookup_Form(_appContext, _logger))
                    {
                        frmLookup.ShowLookupsEditor(_owner);
                    }
                }
                else
                {
                    LoggingNotification.LogErrorAndShowUser("Unable to refresh Lookups cache. Lookups Editor could not be opened.");
                    return;
                }
            }
            finally
            {
                this.SetDefaultCursor();
            }
        }

        /// <summary>
        /// The Lookups folder is created if it is missing, and then the folder path itself is
        /// passed to Process.Start. Any failure is logged and shown with its message.
        /// </summary>
        private void Explorer_Button_Click(Object sender, EventArgs e)
        {
            try
            {
                // Make sure the Lookups Folder exists
                var lookupsFolderPath = AppFolderPaths.Lookups(_appContext);

                if (!Directory.Exists(lookupsFolderPath))
                    Directory.CreateDirectory(lookupsFolderPath);

                _logger.LogInformation("Opening Lookups folder: " + lookupsFolderPath);

                // Open the folder using Windows explorer
                Process.Start(lookupsFolderPath);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                MessageBox.Show("Error while opening Explorer:\n" + ex.Message);
            }
        }

        /// <summary>
        /// The hint text is fixed. It is shown in a message box and written to the log.
        /// </summary>
        private void Hints_Button_Click(Object sender, EventArgs e)
        {
            string displayText;

            displayText = "1. You must specify a valid ODBC DSN, Userid and password\n\n";
            displayText += "2. You must use a valid statement in the SQL Statement\n\n";
            displayText += "3. You can test your SQL statement using the TEST button, and scroll down through the results list\n\n";
            displayText += "4. If you don't know the table name try 1 of the following SQL Statements (then press the TEST Button)\n";
            displayText += "    a. 'sp_tables' - to display a list of SQL Server tables.\n";
            displayText += "    b. 'select * from user_tables' - to display a list of Oracle tables.\n\n";
            displayText += "5. If you don't know the column names try 1 of the following SQL Statements (then press the TEST Button)\n";
            displayText += "    a. 'sp_columns @table_name' - to display a list of SQL Server table columns.\n";
            displayText += "    b. 'desc table_name' - to display list of Oracle table columns.\n";
            displayText += "    c. 'table_name' - then activate and click the Configure Search button to display list of table columns.\n\n";

            MessageBox.Show(displayText);
            _logger.LogInformation("ODBC Configuration Hints: " + displayText);
        }

        private void Print_Button_Click(Object sender, EventArgs e)
        {
            FormPrinter.PrintForm(this, _logger);
        }

        /// <summary>
        /// An async void event handler. No cancellation is possible, and TestSettings has its own
        /// catch-all that reports failures to the user.
        /// </summary>
        private async void Test_Button_Click(Object sender, EventArgs e)
        {
            await TestSettings(System.Threading.CancellationToken.None);
        }

        #endregion

        #region methods
        /// <summary>
        /// Entry point for showing the form. It stores the arguments for LoadSettings and
        /// SaveSettings, takes the shared lookups cache from the app context, and titles the
        /// window. After the dialog closes, it disposes any DataTable still bound to the grid. Any
        /// result except Cancel counts as accepted; the Cancel button and closing the window both
        /// give Cancel, so they return false.
        /// </summary>
        internal bool ShowOdbcForm(IWin32Window owner, KfiConfiguration kfi, KfiFieldConfiguration current_field, OdbcLookupSettings lookup_settings, FormSettings form_options, PlaceholderReplacer placeholder_replacer, IItemProgressFactory item_progress_factory)
        {
            _currentKfi = kfi;
            _currentField = current_field;
            _lookupSettings = lookup_settings;
            _formOptions = form_options;
            _placeholderReplacer = placeholder_replacer;
            _lookupsCache = _appContext.Lookups;
            _itemProgressFactory = item_progress_factory;

            Text = _formOptions.FormTitle;

            var result = ShowOIDialog(owner, LoadSettings);

            ClearQueryResultsGrid();

            return (result != DialogResult.Cancel);
        }

        /// <summary>
        /// Fills the controls from _lookupSettings with _isLoading set. The finally block clears
        /// the flag and restores the cursor even after an exception. Exceptions are logged and make
        /// the method return false.
        /// </summary>
        private bool LoadSettings()
        {
            try
            {
                _isLoading = true;

                this.SetWaitCursor();

                // The stored SQL and field override text pass through the converter from
                // CreateLongFormatConverter for display. SaveSettings applies the one from
                // CreateShortFormatConverter on the way back.
                var shortConverter = PlaceholderConverterFactory.CreateLongFormatConverter(_currentKfi, _logger);

                // SaveSettings depends on this mapper, so it must not run before LoadSettings.
                _dbParameterTypesMapper = new ValueMapper<OdbcParameterTypes, string>()
                    .Add(OdbcParameterTypes.Text, "TEXT")
                    .Add(OdbcParameterTypes.Varchar, "VARCHAR")
                    .Add(OdbcParameterTypes.Int, "INTEGER");

                var selectedConnectorSettings = DataSourceConnectionEditorSettingsMapper.Map(_lookupSettings.DataSource);
                _connectionSettingsPresenter = new DataSourceConnectionEditorPresenter(_appContext, _appContext, _appContext.Integrations, this, selectedConnectorSettings, _logger);
                // Keeps Edit Lookups and the BLOB option in step when the user picks another
                // connector in the WPF editor.
                _connectionSettingsPresenter.SelectedConnectorChanged += OnSelectedConnectorIdChanged;

                // The WPF view hosted in elementHost1 binds to the presenter through its
                // DataContext.
                dataSourceConnectionEditorView1.DataContext = _connectionSettingsPresenter;

                SQLStatement_TextBox.Text = shortConverter.Convert(_lookupSettings.SqlStatement);
                Fallback_TextBox.Text = _lookupSettings.FallbackSearch;

                Disabled_RadioButton.Enabled = _formOptions.EnableLookupTypes.Contains(OdbcLookupTypes.Disabled);
                BuildListOnce_RadioButton.Enabled = _formOptions.EnableLookupTypes.Contains(OdbcLookupTypes.BuildListOnce);
                BuildListKFIStartup_RadioButton.Enabled = _formOptions.EnableLookupTypes.Contains(OdbcLookupTypes.BuildListKFI);
                BuildListDocument_RadioButton.Enabled = _formOptions.EnableLookupTypes.Contains(OdbcLookupTypes.BuildListDoc);
                ReturnValueByPlaceHolder_RadioButton.Enabled = _formOptions.EnableLookupTypes.Contains(OdbcLookupTypes.ReturnValueByPlaceholder);
                ReturnImageByPlaceHolder_RadioButton.Enabled = _formOptions.EnableLookupTypes.Contains(OdbcLookupTypes.ReturnImageByPlaceholder);
                UserSearch_RadioButton.Enabled = _formOptions.EnableLookupTypes.Contains(OdbcLookupTypes.UserSearch);
                // Applied after the Enabled flags, so the stored type is selected even if its
                // button was just disabled.
                ConnectorOption = _lookupSettings.LookupType;

                // This is overwritten later. SetupConnectorSettings ends in
                // UpdateImageRetrievalOptions, which enables the panel only when the image type is
                // checked.
                ImageRetrievalOptions_FlowLayoutPanel.Enabled = _formOptions.EnableLookupTypes.Contains(OdbcLookupTypes.ReturnImageByPlaceholder) ? true : false;
                // If the stored ImageReturnType is neither value, both buttons stay unchecked. The
                // next SaveSettings then stores StoreImageAsUrl, because Blob is not checked.
                Blob_RadioButton.Checked = _lookupSettings.ImageReturnType == OdbcImageReturnTypes.StoreImageAsBlob;
                UrlUncPath_RadioButton.Checked = _lookupSettings.ImageReturnType == OdbcImageReturnTypes.StoreImageAsUrl;

                OutputParameterType_ComboBox.Items.Clear();
                // Gives the items TEXT, VARCHAR and INTEGER, in that order.
                OutputParameterType_ComboBox.Items.AddRange(_dbParameterTypesMapper.Lookup(OdbcParameterTypes.Text, OdbcParameterTypes.Varchar, OdbcParameterTypes.Int).ToArray());

                UseOutputParameter_CheckBox.Checked = _lookupSettings.UseOutputParameter;
                OutputParameterName_TextBox.Text = _lookupSettings.OutputParameterName;
                // The designer limits this control to 0 through 2000. A stored size outside that
                // range makes the assignment throw, and LoadSettings then returns false.
                OutputParameterSize_NumericUpDown.Value = _lookupSettings.OutputParameterSize;

                OutputParameterType_ComboBox.SafeComboBoxTextSelect(_dbParameterTypesMapper[_lookupSettings.OutputParameterType]);
                FieldValue_TextBox.Text = shortConverter.Convert(_lookupSettings.FieldValueOverride);
                // Sets Edit Lookups and the output parameter controls explicitly, since their
                // handlers were suppressed during the load.
                UpdateConnectionOptions();
                UpdateOutputParameterOptions();

                // The single layout pass for the loaded type. It replaces the per-button handler
                // calls suppressed by _isLoading.
                SetupConnectorSettings(ConnectorOption);

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
            finally
            {
                this.SetDefaultCursor();
                _isLoading = false;
            }
        }

        /// <summary>
        /// The connection presenter is saved first. If it reports failure, nothing else in
        /// _lookupSettings is changed and false is returned. Otherwise every control value is
        /// copied back, and any exception is logged and returns false.
        /// </summary>
        private bool SaveSettings()
        {
            this.SetWaitCursor();

            try
            {
                var longConverter = PlaceholderConverterFactory.CreateShortFormatConverter(_currentKfi, _logger);

                var saveResult = _connectionSettingsPresenter.Save();

                // Item1 is the success flag and Item2 the editor settings, which are mapped back
                // into a DataSource.
                if (!saveResult.Item1)
                {
                    return false;
                }

                _lookupSettings.DataSource = DataSourceConnectionEditorSettingsMapper.Map(saveResult.Item2);
                _lookupSettings.SqlStatement = longConverter.Convert(SQLStatement_TextBox.Text);
                // The fallback text is kept only for ReturnValueByPlaceholder, trimmed; for
                // example, " Customers " becomes "Customers". Any other type clears it.
                _lookupSettings.FallbackSearch = ReturnValueByPlaceHolder_RadioButton.Checked ? Fallback_TextBox.Text.Trim() : string.Empty;
                _lookupSettings.LookupType = ConnectorOption;
                _lookupSettings.ImageReturnType = Blob_RadioButton.Checked ? OdbcImageReturnTypes.StoreImageAsBlob : OdbcImageReturnTypes.StoreImageAsUrl;

                _lookupSettings.UseOutputParameter = UseOutputParameter_CheckBox.Checked;
                _lookupSettings.OutputParameterName = OutputParameterName_TextBox.Text;
                // Reverse mapping from the combo text, for example VARCHAR to
                // OdbcParameterTypes.Varchar.
                _lookupSettings.OutputParameterType = _dbParameterTypesMapper[OutputParameterType_ComboBox.Text];
                // The cast cannot overflow, because the control allows only 0 through 2000.
                _lookupSettings.OutputParameterSize = (Int32)OutputParameterSize_NumericUpDown.Value;
                _lookupSettings.FieldValueOverride = longConverter.Convert(FieldValue_TextBox.Text);

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());

                return false;
            }
            finally
            {
                this.SetDefaultCursor();
            }
        }

        /// <summary>
        /// Saves first, so the lookup runs against what is on screen. The raw SQL text chooses a
        /// branch. Text starting with INSERT INTO only reports success or failure. The Disabled,
        /// BuildList and ReturnValueByPlaceholder types fill the grid. ReturnImageByPlaceholder
        /// shows an image or launches a path. UserSearch matches no branch, so only the status text
        /// is cleared. The finally block deletes the temporary files on every exit.
        /// </summary>
        private async Task TestSettings(System.Threading.CancellationToken cancellation_token)
        {
            var blobFilePath = string.Empty;
            var tempFilePath = string.Empty;

            try
            {
                if (!SaveSettings())
                {
                    return;
                }

                // Get the statement

                var testStatement = SQLStatement_TextBox.Text;

                // Clear out textbox
                SetSqlResultsText(string.Empty);

                var connectorUiContext = WinFormsConnectorUIContextFactory.Create(this, _logger);
                var lookupFactory = _appContext.ConnectorServices.CreateDataSourceLookupHandlerFactory(_placeholderReplacer, connectorUiContext);

                // Test the settings
                if (!string.IsNullOrWhiteSpace(testStatement))
                {
                    // The comparison ignores case but not position, so "insert into t values (1)"
                    // matches and text with a leading space does not.
                    if (testStatement.StartsWith("INSERT INTO", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The lookup reads the statement from _lookupSettings as just saved, not
                        // from testStatement.
                        var insertResult = await KfiOdbc.ExecuteFieldOdbcLookupAsync(lookupFactory, _lookupSettings, string.Empty, string.Empty, cancellation_token, _logger);

                        if (insertResult.Succeeded)
                        {
                            SetSqlResultsTextInformation("Insert Succeeded.");
                            return;
                        }
                        else
                        {
                            SetSqlResultsTextWarning("Insert Failed: " + insertResult.ErrorMessage);
                            return;
                        }

                    }
                    else if (ConnectorOption == OdbcLookupTypes.Disabled ||
                             ConnectorOption == OdbcLookupTypes.BuildListOnce ||
                             ConnectorOption == OdbcLookupTypes.BuildListKFI ||
                             ConnectorOption == OdbcLookupTypes.BuildListDoc ||
                             ConnectorOption == OdbcLookupTypes.ReturnValueByPlaceholder)
                    {
                        if (ConnectorOption == OdbcLookupTypes.ReturnValueByPlaceholder)
                        {
                            // Any "<<" refuses the test, for example "where id = '<<F1>>'",
                            // because no field values exist at design time.
                            if (testStatement.Contains("<<"))
                            {
                                MessageBox.Show("Unable to test with a placeholder value in the SQL statement." +
                                    "\nTemporarily replace it with a real value and test, " +
                                    "\nthen if that works put your placeholder back into the SQL statement.");
                                _logger.LogWarning("Unable to test using placeholders");
                                return;
                            }
                        }

                        var dataTable = await KfiOdbc.ExecuteFieldOdbcLookupAsync(lookupFactory, _lookupSettings, string.Empty, string.Empty, cancellation_token, _logger);
                        if (dataTable.Succeeded)
                        {
                            SetSqlResultsTextInformation("Query Succeeded.");
                            // FillDataGridViewFromQuery disposes the previous table before binding
                            // the new one. The grid does not allow added rows, so RowCount is the
                            // number of rows returned.
                            if (FillDataGridViewFromQuery(dataTable.DataTable, Results_DataGridView))
                            {
                                if (Results_DataGridView.RowCount == 0)
                                {
                                    MessageBox.Show("Your SQL Query failed to return any rows.");
                                    _logger.LogWarning("SQL Query did not return any results");
                                    return;
                                }

                                SetSqlResultsTextInformation("Query Succeeded.");
                                return;
                            }
                        }
                        else
                        {
                            SetSqlResultsTextWarning("Query Failed: " + dataTable.ErrorMessage);
                            return;
                        }
                    }

                    if (ConnectorOption == OdbcLookupTypes.ReturnImageByPlaceholder)
                    {
                        _logger.LogInformation("Performing ODBC lookup for an image using placeholder field value(s)");

                        // Only BLOB mode writes a file. The path is generated and any file already
                        // there is deleted so the lookup writes a fresh one. In URL mode
                        // blobFilePath stays empty.
                        if (Blob_RadioButton.Checked)
                        {
                            blobFilePath = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", _logger);

                            new LoggedSafeFileDeleter(_logger).Delete(blobFilePath);

                            _logger.LogInformation("Blob File Path: " + blobFilePath);
                        }

                        // The using block disposes the lookup result once the image or URL has
                        // been handled.
                        using (var dataTable = await KfiOdbc.ExecuteFieldOdbcLookupReturningPlaceholdersAsync(
                            lookupFactory,
                            _lookupSettings,
                            _currentKfi,
                            string.Empty,
                            blobFilePath,
                            _placeholderReplacer,
                            _eventNotifier,
                            cancellation_token,
                            _logger))
                        {
                            if (dataTable.RowsAffected > 0)
                            {
                                // Only the first text result is used, as an array of strings. Its
                                // values also become column names in the grid.
                                var rowValues = dataTable.TextResults.First().ToArray();

                                //if no columns have been created add them (using header)
                                if (Results_DataGridView.DataSource == null)
                                {
                                    // Columns cannot be added to a bound grid, so ColumnCount is
                                    // grown only when the grid is unbound. For example, an unbound
                                    // empty grid and two values give two columns.
                                    Results_DataGridView.ColumnCount = Math.Max(rowValues.Length, Results_DataGridView.ColumnCount);
                                }

                                // Names only as many columns as both sides have. For example, a
                                // grid still bound to a five-column table and two values rename
                                // columns 0 and 1.
                                for (var j = 0; j < Math.Min(rowValues.Length, Results_DataGridView.ColumnCount); j++)
                                {
                                    Results_DataGridView.Columns[j].Name = rowValues[j];
                                }

                                if (Blob_RadioButton.Checked)
                                {
                                    tempFilePath = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", _logger);

                                    new LoggedSafeFileDeleter(_logger).Delete(tempFilePath);

                                    //open blob to temp location (non-existent folder) or unknown renderer
                                    var renderOptions = new ImportRenderOptions
                                    {
                                        TargetFolderPath = PriraTor.IO.PathUtil.Combine(ApplicationInstance.TempFolder, "unknown_render")
                                    };

                                    try
                                    {
                                        var renderer = FallbackImportRendererFactory.Create(_appContext.License, _logger);
                                        var ocher = new UnknownFileTypeRenderer(_logger);

                                        // The BLOB file written by the lookup is rendered with the
                                        // licensed fallback renderer and a WinForms-wrapped
                                        // progress factory. This call cannot be cancelled.
                                        var renderedFiles = ocher.RenderDocument(
                                            blobFilePath,
                                            renderer,
                                            renderOptions,
                                            WinFormsItemProgressFactory.WrapWinFormsOrPassThrough(_itemProgressFactory, Handle, _logger),
                                            System.Threading.CancellationToken.None);

                                        // A null or empty result means no loadable image was
                                        // found.
                                        if ((renderedFiles != null) && renderedFiles.Any())
                                        {
                                            SetSqlResultsTextInformation("Image now loading into secondary viewer.");
                                            _logger.LogInformation("Loading document from BLOB into the 2nd viewer");

                                            // LOAD FILE INTO SECONDARY VIEWER
                                            SecondaryViewer_Form.ShowSecondaryViewer(_appContext, this, _logger, renderedFiles, 0, true, string.Empty, System.Drawing.Rectangle.Empty, true, true);
                                        }
                                        else
                                        {
                                            SetSqlResultsTextWarning("Failed to find a blob that could be loaded into the secondary image viewer.");
                                        }

                                    }
                                    catch (Exception e)
                                    {
                                        // Render failures are logged only, so the folder cleanup
                                        // below still runs.
                                        _logger.LogError(e, e.ToString());
                                    }

                                    new LoggedSafeDirectoryDeleter(_logger).Delete(renderOptions.TargetFolderPath);
                                }
                                else
                                {
                                    //URL/UNC - get name of web page
                                    var launchUrl = rowValues[0].ToString().Trim();

                                    _logger.LogInformation("Launching URL/UNC path = " + launchUrl);
                                    Process.Start(new ProcessStartInfo(launchUrl) { UseShellExecute = true });
                                }
                            }
                            else
                            {
                                // With zero rows the status box stays empty, because it was
                                // cleared at the start.
                                _logger.LogInformation("Zero rows returned by ODBC query");
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Please specify a SQL statement. Then try again.");
                    _logger.LogWarning(MODULE_NAME + ": Error in TestSettings - Missing SQL Statement");
                }

                return;
            }
            catch (Exception ex)
            {
                // Any exception in the test is logged and shown. The finally block still removes
                // the temporary files.
                LoggingNotification.LogErrorAndShowUser("An error occurred during testing:\n" + ex.Message, "An Error Occurred");

                return;
            }
            finally
            {
                // Runs on every exit path, including the early returns above.
                new LoggedSafeFileDeleter(_logger).Delete(blobFilePath);
                new LoggedSafeFileDeleter(_logger).Delete(tempFilePath);
            }
        }

        /// <summary>
        /// Disposes the previously bound table, binds the new one and sizes the columns to their
        /// content. Exceptions are logged and give false. The clearing step always works on
        /// Results_DataGridView, which is also the only grid passed in.
        /// </summary>
        private Boolean FillDataGridViewFromQuery(DataTable data_table, DataGridView target_data_grid)
        {
            try
            {
                // Close previous data set.
                ClearQueryResultsGrid();

                // Setup Data Grid for results
                target_data_grid.DataSource = data_table;
                target_data_grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Closes down open database connections and clears the data source of the results grid
        /// </summary>
        private void ClearQueryResultsGrid()
        {
            try
            {
                // Close and dispose of current table
                if (Results_DataGridView.DataSource is DataTable table)
                {
                    // The grid is unbound before the table is disposed, so it never reads a
                    // disposed table. Other kinds of data source are left untouched.
                    Results_DataGridView.DataSource = null;
                    table.Dispose();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Each lookup type sets the SQL box caption, its tooltip and two flags.
        /// ReturnValueByPlaceholder enables the output parameter and field override. UserSearch
        /// relabels the box "Table or View Name" and enables the override. ReturnImageByPlaceholder
        /// and the list types enable neither. Each flag is then ANDed with the matching
        /// FormSettings option.
        /// </summary>
        private void SetupConnectorSettings(OdbcLookupTypes connector_option)
        {
            var enableOutputParameter = false;
            var enableFieldValueOverride = false;

            switch (connector_option)
            {
                case OdbcLookupTypes.Disabled:
                case OdbcLookupTypes.BuildListOnce:
                case OdbcLookupTypes.BuildListKFI:
                case OdbcLookupTypes.BuildListDoc:
                    SQLStatement_GroupBox.Text = "SQL Statement";
                    Form_ToolTips.SetToolTip(SQLStatement_TextBox, "Enter your properly constructed SQL statement here \n(e.g. select columnnamerequired from tablename)");
                    break;

                case OdbcLookupTypes.ReturnValueByPlaceholder:
                    SQLStatement_GroupBox.Text = "SQL Statement";
                    Form_ToolTips.SetToolTip(SQLStatement_TextBox, "Enter your properly constructed SQL statement here (e.g. select columnnamerequired from tablename where columnnamelookupvalue = '<<F1>>')");
                    enableOutputParameter = true;
                    enableFieldValueOverride = true;
                    break;

                case OdbcLookupTypes.UserSearch:
                    SQLStatement_GroupBox.Text = "Table or View Name";
                    Form_ToolTips.SetToolTip(SQLStatement_TextBox, "Enter the table or view name here");
                    enableFieldValueOverride = true;
                    break;

                case OdbcLookupTypes.ReturnImageByPlaceholder:
                    SQLStatement_GroupBox.Text = "SQL Statement";
                    Form_ToolTips.SetToolTip(SQLStatement_TextBox, "Enter your properly constructed SQL statement here (e.g. select columnnameofBLOB from tablename where columnnamelookupvalue = '<<F1>>' ,select columnnameofvalidation, columnnameofBLOB from tablename where columnnameofvalidation = '<<F1>>')");
                    break;
                default:
                    // For any other value both flags stay false, so the optional panels are hidden
                    // or disabled.
                    _logger.LogWarning(MODULE_NAME + ": Error in SetupConnectorSettings - Invalid Connector Option");
                    break;
            }

            // The parameter panel stays visible and is only disabled. The fallback box and field
            // override panel are hidden instead.
            OdbcParameter_FlowLayoutPanel.Enabled = _formOptions.EnableOutputParameter && enableOutputParameter;
            Fallback_TextBox.Visible = _formOptions.AllowFallbackSearch && connector_option == OdbcLookupTypes.ReturnValueByPlaceholder;
            FieldValue_FlowLayoutPanel.Visible = _formOptions.EnableFieldValueOverride && enableFieldValueOverride;

            // Test is unavailable for UserSearch, which has no branch in TestSettings.
            Test_Button.Enabled = connector_option != OdbcLookupTypes.UserSearch;
            // Example: ReturnValueByPlaceholder with AllowFallbackSearch true and fallback text of
            // only spaces trims to empty, so Configure Search stays disabled. Typing a name then
            // enables it through Fallback_TextBox_TextChanged.
            ConfigureSearch_Button.Enabled = connector_option == OdbcLookupTypes.UserSearch || (connector_option == OdbcLookupTypes.ReturnValueByPlaceholder && _formOptions.AllowFallbackSearch && !string.IsNullOrEmpty(Fallback_TextBox.Text.Trim()));
            UpdateImageRetrievalOptions();
        }

        /// <summary>
        /// Called from SetupConnectorSettings and whenever the connector changes. The BLOB option
        /// is disabled for CsvLookups. If the image type was set to BLOB on that connector, the
        /// choice is moved to URL/UNC, so SaveSettings stores StoreImageAsUrl.
        /// </summary>
        private void UpdateImageRetrievalOptions()
        {
            ImageRetrievalOptions_FlowLayoutPanel.Enabled = ReturnImageByPlaceHolder_RadioButton.Checked;
            Blob_RadioButton.Enabled = DataSourceSupportsBlobs();

            if (ReturnImageByPlaceHolder_RadioButton.Checked && Blob_RadioButton.Checked && !DataSourceSupportsBlobs())
            {
                Blob_RadioButton.Checked = false;
                UrlUncPath_RadioButton.Checked = true;
            }
        }

        private bool DataSourceSupportsBlobs()
        {
            // The comparison ignores case, so "csvlookups" also counts as CsvLookups. A null id is
            // not equal, so it counts as supporting BLOBs.
            return !string.Equals(_connectionSettingsPresenter.SelectedConnectorId, "CsvLookups", StringComparison.InvariantCultureIgnoreCase);
        }


        /// <summary>
        /// Needs Visible, which SetupConnectorSettings sets only for ReturnValueByPlaceholder with
        /// fallback allowed. It gives the same rule as that method's Configure Search check. There
        /// is no _isLoading guard, but LoadSettings recomputes the button at its end.
        /// </summary>
        private void Fallback_TextBox_TextChanged(Object sender, System.EventArgs e)
        {
            ConfigureSearch_Button.Enabled = Fallback_TextBox.Visible && _formOptions.AllowFallbackSearch && !string.IsNullOrEmpty(Fallback_TextBox.Text.Trim());
        }

        /// <summary>
        /// During loading, LoadSettings calls UpdateOutputParameterOptions itself.
        /// </summary>
        private void UseOutputParameter_CheckBox_CheckedChanged(Object sender, EventArgs e)
        {
            if (!_isLoading)
                UpdateOutputParameterOptions();
        }

        private void OnSelectedConnectorIdChanged(Object sender, EventArgs e)
        {
            UpdateConnectionOptions();
            UpdateImageRetrievalOptions();
        }

        /// <summary>
        /// Uses the same connector id check as DataSourceSupportsBlobs. Edit Lookups is enabled
        /// exactly when the BLOB option is disabled.
        /// </summary>
        private void UpdateConnectionOptions()
        {
            EditLookups_Button.Enabled = string.Equals(_connectionSettingsPresenter.SelectedConnectorId, "CsvLookups", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Only the detail controls follow the checkbox. The checkbox stays usable, and the panel's
        /// Enabled state comes from SetupConnectorSettings.
        /// </summary>
        private void UpdateOutputParameterOptions()
        {
            var isChecked = UseOutputParameter_CheckBox.Checked;
            OutputParameterName_Label.Enabled = isChecked;
            OutputParameterName_TextBox.Enabled = isChecked;
            OutputParameterType_ComboBox.Enabled = isChecked;
            OutputParameterSize_NumericUpDown.Enabled = isChecked;
        }

        private void SQLStatement_TextBox_KeyDown(Object sender, KeyEventArgs e)
        {
            /* Support for CTRL-A combination to select all the text. */
            if ((e.Control) && (e.KeyCode == Keys.A))
            {
                SQLStatement_TextBox.SelectAll();
                // Marking the key handled stops the TextBox from processing it further.
                e.Handled = true;
            }
        }

        private void SetSqlResultsText(String text)
        {
            // The same text goes into the tooltip, so passing an empty string clears both.
            SQLResults_TextBox.Text = text;
            Form_ToolTips.SetToolTip(SQLResults_TextBox, text);
        }

        private void SetSqlResultsTextWarning(String text)
        {
            _logger.LogWarning(text);
            SetSqlResultsText(text);
        }

        private void SetSqlResultsTextInformation(String text)
        {
            _logger.LogInformation(text);
            SetSqlResultsText(text);
        }

        /// <summary>
        /// Builds a new context on each call. It wraps this window, uses a WinForms progress
        /// factory on the shared WinFormsProgressManager, and carries the current placeholder
        /// replacer, which is null before ShowOdbcForm.
        /// </summary>
        IntegrationContext IDataSourceQueryEditorPresenter.CreateIntegrationContext()
        {
            return new IntegrationContext(_appContext, new WrappedWindowReference(this), new WinFormsItemProgressFactory(WinFormsProgressManager.Instance, this, _logger), _placeholderReplacer, false);
        }
        #endregion methods

        /// <summary>
        /// Any error the grid raises while showing a cell is logged with its row, column and
        /// context. Both flags are then set so no exception or error dialog interrupts the result
        /// display.
        /// </summary>
        private void Results_DataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            _logger.LogWarning($"{nameof(Results_DataGridView)}[RowIndex={e.RowIndex},ColumIndex={e.ColumnIndex}]: Suppressing data error. Context='{e.Context}'");
            e.ThrowException = false;
            e.Cancel = true;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer container that owns Form_ToolTips; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox ConnectionDetails_GroupBox;
        private System.Windows.Forms.Button EditLookups_Button;
        private System.Windows.Forms.Button Explorer_Button;
        private System.Windows.Forms.GroupBox ConnectorOptions_GroupBox;
        private System.Windows.Forms.RadioButton ReturnImageByPlaceHolder_RadioButton;
        private System.Windows.Forms.RadioButton UrlUncPath_RadioButton;
        private System.Windows.Forms.RadioButton Blob_RadioButton;
        private System.Windows.Forms.RadioButton UserSearch_RadioButton;
        private System.Windows.Forms.RadioButton ReturnValueByPlaceHolder_RadioButton;
        private System.Windows.Forms.RadioButton BuildListDocument_RadioButton;
        private System.Windows.Forms.RadioButton BuildListKFIStartup_RadioButton;
        private System.Windows.Forms.RadioButton BuildListOnce_RadioButton;
        private System.Windows.Forms.RadioButton Disabled_RadioButton;
        private System.Windows.Forms.Button ConfigureSearch_Button;
        private System.Windows.Forms.GroupBox SQLStatement_GroupBox;
        private System.Windows.Forms.Button Test_Button;
        /// <summary>
        /// Its designer DialogResult is Cancel, so clicking it closes the form, and ShowOdbcForm
        /// returns false.
        /// </summary>
        private System.Windows.Forms.Button Cancel_Button;
        /// <summary>
        /// It has no designer DialogResult; OK_Button_Click decides in code whether the form
        /// closes.
        /// </summary>
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.Button Print_Button;
        private System.Windows.Forms.Button Hints_Button;
        private System.Windows.Forms.TextBox SQLStatement_TextBox;
        /// <summary>
        /// Read-only, with no new-row line and no row headers; Test binds query results to it.
        /// </summary>
        private System.Windows.Forms.DataGridView Results_DataGridView;
        private System.Windows.Forms.ToolTip Form_ToolTips;
        private System.Windows.Forms.TextBox SQLResults_TextBox;
        private System.Windows.Forms.TextBox Fallback_TextBox;
        private System.Windows.Forms.TableLayoutPanel ConnectionDetails_TableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel ImageRetrievalOptions_FlowLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel ConnectorOptions_TableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel SQLStatement_TableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel OdbcParameter_FlowLayoutPanel;
        private System.Windows.Forms.CheckBox UseOutputParameter_CheckBox;
        private System.Windows.Forms.Label OutputParameterName_Label;
        private System.Windows.Forms.TextBox OutputParameterName_TextBox;
        private System.Windows.Forms.ComboBox OutputParameterType_ComboBox;
        /// <summary>
        /// Bounded 0 to 2000 by the designer; LoadSettings and SaveSettings rely on that range.
        /// </summary>
        private System.Windows.Forms.NumericUpDown OutputParameterSize_NumericUpDown;
        private System.Windows.Forms.FlowLayoutPanel FieldValue_FlowLayoutPanel;
        private System.Windows.Forms.Label FieldValue_Label;
        private System.Windows.Forms.TextBox FieldValue_TextBox;
        /// <summary>
        /// Hosts the WPF connection editor view, whose DataContext LoadSettings sets to the
        /// presenter.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private DataSourceConnectionEditorView dataSourceConnectionEditorView1;

        /// <summary>
        /// Releases the designer container, which includes the tooltips, when disposing is true,
        /// then lets the base class finish.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires every handler used above. Edit Lookups and Configure Search
        /// start disabled, the parameter type combo only allows listed items, and the form scales
        /// by DPI.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KFI_ODBC_Form));
            this.ConnectionDetails_GroupBox = new System.Windows.Forms.GroupBox();
            this.ConnectionDetails_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.Explorer_Button = new System.Windows.Forms.Button();
            this.EditLookups_Button = new System.Windows.Forms.Button();
            this.ConnectorOptions_GroupBox = new System.Windows.Forms.GroupBox();
            this.ConnectorOptions_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.Disabled_RadioButton = new System.Windows.Forms.RadioButton();
            this.Fallback_TextBox = new System.Windows.Forms.TextBox();
            this.ImageRetrievalOptions_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.Blob_RadioButton = new System.Windows.Forms.RadioButton();
            this.UrlUncPath_RadioButton = new System.Windows.Forms.RadioButton();
            this.ConfigureSearch_Button = new System.Windows.Forms.Button();
            this.UserSearch_RadioButton = new System.Windows.Forms.RadioButton();
            this.BuildListOnce_RadioButton = new System.Windows.Forms.RadioButton();
            this.BuildListKFIStartup_RadioButton = new System.Windows.Forms.RadioButton();
            this.ReturnImageByPlaceHolder_RadioButton = new System.Windows.Forms.RadioButton();
            this.BuildListDocument_RadioButton = new System.Windows.Forms.RadioButton();
            this.ReturnValueByPlaceHolder_RadioButton = new System.Windows.Forms.RadioButton();
            this.SQLStatement_GroupBox = new System.Windows.Forms.GroupBox();
            this.SQLStatement_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.SQLStatement_TextBox = new System.Windows.Forms.TextBox();
            this.SQLResults_TextBox = new System.Windows.Forms.TextBox();
            this.Results_DataGridView = new System.Windows.Forms.DataGridView();
            this.OdbcParameter_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.UseOutputParameter_CheckBox = new System.Windows.Forms.CheckBox();
            this.OutputParameterName_Label = new System.Windows.Forms.Label();
            this.OutputParameterName_TextBox = new System.Windows.Forms.TextBox();
            this.OutputParameterType_ComboBox = new System.Windows.Forms.ComboBox();
            this.OutputParameterSize_NumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.FieldValue_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.FieldValue_Label = new System.Windows.Forms.Label();
            this.FieldValue_TextBox = new System.Windows.Forms.TextBox();
            this.Test_Button = new System.Windows.Forms.Button();
            this.Cancel_Button = new System.Windows.Forms.Button();
            this.OK_Button = new System.Windows.Forms.Button();
            this.Print_Button = new System.Windows.Forms.Button();
            this.Hints_Button = new System.Windows.Forms.Button();
            this.Form_ToolTips = new System.Windows.Forms.ToolTip(this.components);
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.dataSourceConnectionEditorView1 = new DataSourceConnectionEditorView();
            this.ConnectionDetails_GroupBox.SuspendLayout();
            this.ConnectionDetails_TableLayoutPanel.SuspendLayout();
            this.ConnectorOptions_GroupBox.SuspendLayout();
            this.ConnectorOptions_TableLayoutPanel.SuspendLayout();
            this.ImageRetrievalOptions_FlowLayoutPanel.SuspendLayout();
            this.SQLStatement_GroupBox.SuspendLayout();
            this.SQLStatement_TableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Results_DataGridView)).BeginInit();
            this.OdbcParameter_FlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OutputParameterSize_NumericUpDown)).BeginInit();
            this.FieldValue_FlowLayoutPanel.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.Main_TableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ConnectionDetails_GroupBox
            // 
            this.ConnectionDetails_GroupBox.AutoSize = true;
            this.ConnectionDetails_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ConnectionDetails_GroupBox.Controls.Add(this.ConnectionDetails_TableLayoutPanel);
            this.ConnectionDetails_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConnectionDetails_GroupBox.Location = new System.Drawing.Point(3, 3);
            this.ConnectionDetails_GroupBox.Name = "ConnectionDetails_GroupBox";
            this.ConnectionDetails_GroupBox.Size = new System.Drawing.Size(325, 261);
            this.ConnectionDetails_GroupBox.TabIndex = 0;
            this.ConnectionDetails_GroupBox.TabStop = false;
            this.ConnectionDetails_GroupBox.Text = "Connection Details";
            // 
            // ConnectionDetails_TableLayoutPanel
            // 
            this.ConnectionDetails_TableLayoutPanel.AutoScroll = true;
            this.ConnectionDetails_TableLayoutPanel.AutoSize = true;
            this.ConnectionDetails_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ConnectionDetails_TableLayoutPanel.ColumnCount = 3;
            this.ConnectionDetails_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ConnectionDetails_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ConnectionDetails_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.ConnectionDetails_TableLayoutPanel.Controls.Add(this.elementHost1, 0, 0);
            this.ConnectionDetails_TableLayoutPanel.Controls.Add(this.Explorer_Button, 1, 1);
            this.ConnectionDetails_TableLayoutPanel.Controls.Add(this.EditLookups_Button, 0, 1);
            this.ConnectionDetails_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConnectionDetails_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.ConnectionDetails_TableLayoutPanel.Name = "ConnectionDetails_TableLayoutPanel";
            this.ConnectionDetails_TableLayoutPanel.RowCount = 3;
            this.ConnectionDetails_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.ConnectionDetails_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectionDetails_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectionDetails_TableLayoutPanel.Size = new System.Drawing.Size(319, 241);
            this.ConnectionDetails_TableLayoutPanel.TabIndex = 10;
            // 
            // Explorer_Button
            // 
            this.Explorer_Button.AutoSize = true;
            this.Explorer_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Explorer_Button.Location = new System.Drawing.Point(104, 208);
            this.Explorer_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Explorer_Button.Name = "Explorer_Button";
            this.Explorer_Button.Size = new System.Drawing.Size(95, 30);
            this.Explorer_Button.TabIndex = 2;
            this.Explorer_Button.Text = "Explorer";
            this.Form_ToolTips.SetToolTip(this.Explorer_Button, "Open Windows Explorer");
            this.Explorer_Button.UseVisualStyleBackColor = true;
            this.Explorer_Button.Click += new System.EventHandler(this.Explorer_Button_Click);
            // 
            // EditLookups_Button
            // 
            this.EditLookups_Button.AutoSize = true;
            this.EditLookups_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.EditLookups_Button.Enabled = false;
            this.EditLookups_Button.Location = new System.Drawing.Point(3, 208);
            this.EditLookups_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.EditLookups_Button.Name = "EditLookups_Button";
            this.EditLookups_Button.Size = new System.Drawing.Size(95, 30);
            this.EditLookups_Button.TabIndex = 7;
            this.EditLookups_Button.Text = "Edit Lookups";
            this.Form_ToolTips.SetToolTip(this.EditLookups_Button, "Setup and edit lookups");
            this.EditLookups_Button.UseVisualStyleBackColor = true;
            this.EditLookups_Button.Click += new System.EventHandler(this.EditLookups_Button_Click);
            // 
            // ConnectorOptions_GroupBox
            // 
            this.ConnectorOptions_GroupBox.AutoSize = true;
            this.ConnectorOptions_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ConnectorOptions_GroupBox.Controls.Add(this.ConnectorOptions_TableLayoutPanel);
            this.ConnectorOptions_GroupBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.ConnectorOptions_GroupBox.Location = new System.Drawing.Point(334, 3);
            this.ConnectorOptions_GroupBox.Name = "ConnectorOptions_GroupBox";
            this.ConnectorOptions_GroupBox.Size = new System.Drawing.Size(326, 261);
            this.ConnectorOptions_GroupBox.TabIndex = 1;
            this.ConnectorOptions_GroupBox.TabStop = false;
            this.ConnectorOptions_GroupBox.Text = "Connector Options";
            // 
            // ConnectorOptions_TableLayoutPanel
            // 
            this.ConnectorOptions_TableLayoutPanel.AutoSize = true;
            this.ConnectorOptions_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ConnectorOptions_TableLayoutPanel.ColumnCount = 2;
            this.ConnectorOptions_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ConnectorOptions_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ConnectorOptions_TableLayoutPanel.Controls.Add(this.Disabled_RadioButton, 0, 0);
            this.ConnectorOptions_TableLayoutPanel.Controls.Add(this.Fallback_TextBox, 1, 8);
            this.ConnectorOptions_TableLayoutPanel.Controls.Add(this.ImageRetrievalOptions_FlowLayoutPanel, 0, 6);
            this.ConnectorOptions_TableLayoutPanel.Controls.Add(this.ConfigureSearch_Button, 0, 8);
            this.ConnectorOptions_TableLayoutPanel.Controls.Add(this.UserSearch_RadioButton, 0, 7);
            this.ConnectorOptions_TableLayoutPanel.Controls.Add(this.BuildListOnce_RadioButton, 0, 1);
            this.ConnectorOptions_TableLayoutPanel.Controls.Add(this.BuildListKFIStartup_RadioButton, 0, 2);
            this.ConnectorOptions_TableLayoutPanel.Controls.Add(this.ReturnImageByPlaceHolder_RadioButton, 0, 5);
            this.ConnectorOptions_TableLayoutPanel.Controls.Add(this.BuildListDocument_RadioButton, 0, 3);
            this.ConnectorOptions_TableLayoutPanel.Controls.Add(this.ReturnValueByPlaceHolder_RadioButton, 0, 4);
            this.ConnectorOptions_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConnectorOptions_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.ConnectorOptions_TableLayoutPanel.Name = "ConnectorOptions_TableLayoutPanel";
            this.ConnectorOptions_TableLayoutPanel.RowCount = 9;
            this.ConnectorOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectorOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectorOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectorOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectorOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectorOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectorOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectorOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectorOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectorOptions_TableLayoutPanel.Size = new System.Drawing.Size(320, 241);
            this.ConnectorOptions_TableLayoutPanel.TabIndex = 20;
            // 
            // Disabled_RadioButton
            // 
            this.Disabled_RadioButton.AutoSize = true;
            this.ConnectorOptions_TableLayoutPanel.SetColumnSpan(this.Disabled_RadioButton, 2);
            this.Disabled_RadioButton.Location = new System.Drawing.Point(3, 3);
            this.Disabled_RadioButton.Name = "Disabled_RadioButton";
            this.Disabled_RadioButton.Size = new System.Drawing.Size(74, 19);
            this.Disabled_RadioButton.TabIndex = 8;
            this.Disabled_RadioButton.TabStop = true;
            this.Disabled_RadioButton.Text = "Disabled";
            this.Form_ToolTips.SetToolTip(this.Disabled_RadioButton, "Select this option to build the list now, and never refresh it");
            this.Disabled_RadioButton.UseVisualStyleBackColor = true;
            this.Disabled_RadioButton.CheckedChanged += new System.EventHandler(this.Disabled_RadioButton_CheckedChanged);
            // 
            // Fallback_TextBox
            // 
            this.Fallback_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Fallback_TextBox.Location = new System.Drawing.Point(121, 212);
            this.Fallback_TextBox.Name = "Fallback_TextBox";
            this.Fallback_TextBox.Size = new System.Drawing.Size(203, 21);
            this.Fallback_TextBox.TabIndex = 18;
            this.Form_ToolTips.SetToolTip(this.Fallback_TextBox, "Enter the table or view name to search when no rows are returned by a placeholder query");
            this.Fallback_TextBox.TextChanged += new System.EventHandler(this.Fallback_TextBox_TextChanged);
            // 
            // ImageRetrievalOptions_FlowLayoutPanel
            // 
            this.ConnectorOptions_TableLayoutPanel.SetColumnSpan(this.ImageRetrievalOptions_FlowLayoutPanel, 2);
            this.ImageRetrievalOptions_FlowLayoutPanel.Controls.Add(this.Blob_RadioButton);
            this.ImageRetrievalOptions_FlowLayoutPanel.Controls.Add(this.UrlUncPath_RadioButton);
            this.ImageRetrievalOptions_FlowLayoutPanel.Location = new System.Drawing.Point(30, 153);
            this.ImageRetrievalOptions_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(30, 3, 3, 3);
            this.ImageRetrievalOptions_FlowLayoutPanel.Name = "ImageRetrievalOptions_FlowLayoutPanel";
            this.ImageRetrievalOptions_FlowLayoutPanel.Size = new System.Drawing.Size(289, 24);
            this.ImageRetrievalOptions_FlowLayoutPanel.TabIndex = 19;
            // 
            // Blob_RadioButton
            // 
            this.Blob_RadioButton.AutoSize = true;
            this.Blob_RadioButton.Location = new System.Drawing.Point(3, 3);
            this.Blob_RadioButton.Name = "Blob_RadioButton";
            this.Blob_RadioButton.Size = new System.Drawing.Size(57, 19);
            this.Blob_RadioButton.TabIndex = 14;
            this.Blob_RadioButton.TabStop = true;
            this.Blob_RadioButton.Text = "BLOB";
            this.Form_ToolTips.SetToolTip(this.Blob_RadioButton, "Returned value is a BLOB containing the image");
            this.Blob_RadioButton.UseVisualStyleBackColor = true;
            // 
            // UrlUncPath_RadioButton
            // 
            this.UrlUncPath_RadioButton.AutoSize = true;
            this.UrlUncPath_RadioButton.Location = new System.Drawing.Point(66, 3);
            this.UrlUncPath_RadioButton.Name = "UrlUncPath_RadioButton";
            this.UrlUncPath_RadioButton.Size = new System.Drawing.Size(107, 19);
            this.UrlUncPath_RadioButton.TabIndex = 15;
            this.UrlUncPath_RadioButton.TabStop = true;
            this.UrlUncPath_RadioButton.Text = "URL/UNC Path";
            this.Form_ToolTips.SetToolTip(this.UrlUncPath_RadioButton, "Returned value contains an image path URL");
            this.UrlUncPath_RadioButton.UseVisualStyleBackColor = true;
            // 
            // ConfigureSearch_Button
            // 
            this.ConfigureSearch_Button.AutoSize = true;
            this.ConfigureSearch_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ConfigureSearch_Button.Enabled = false;
            this.ConfigureSearch_Button.Location = new System.Drawing.Point(3, 208);
            this.ConfigureSearch_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.ConfigureSearch_Button.Name = "ConfigureSearch_Button";
            this.ConfigureSearch_Button.Size = new System.Drawing.Size(112, 30);
            this.ConfigureSearch_Button.TabIndex = 17;
            this.ConfigureSearch_Button.Text = "Configure Search";
            this.Form_ToolTips.SetToolTip(this.ConfigureSearch_Button, "Configure the database search form");
            this.ConfigureSearch_Button.UseVisualStyleBackColor = true;
            this.ConfigureSearch_Button.Click += new System.EventHandler(this.ConfigureSearch_Button_Click);
            // 
            // UserSearch_RadioButton
            // 
            this.UserSearch_RadioButton.AutoSize = true;
            this.ConnectorOptions_TableLayoutPanel.SetColumnSpan(this.UserSearch_RadioButton, 2);
            this.UserSearch_RadioButton.Location = new System.Drawing.Point(3, 183);
            this.UserSearch_RadioButton.Name = "UserSearch_RadioButton";
            this.UserSearch_RadioButton.Size = new System.Drawing.Size(295, 19);
            this.UserSearch_RadioButton.TabIndex = 16;
            this.UserSearch_RadioButton.TabStop = true;
            this.UserSearch_RadioButton.Text = "User Search of a table/view during KFI processing";
            this.Form_ToolTips.SetToolTip(this.UserSearch_RadioButton, "Select this option to show a search form during KFI processing");
            this.UserSearch_RadioButton.UseVisualStyleBackColor = true;
            this.UserSearch_RadioButton.CheckedChanged += new System.EventHandler(this.UserSearch_RadioButton_CheckedChanged);
            // 
            // BuildListOnce_RadioButton
            // 
            this.BuildListOnce_RadioButton.AutoSize = true;
            this.ConnectorOptions_TableLayoutPanel.SetColumnSpan(this.BuildListOnce_RadioButton, 2);
            this.BuildListOnce_RadioButton.Location = new System.Drawing.Point(3, 28);
            this.BuildListOnce_RadioButton.Name = "BuildListOnce_RadioButton";
            this.BuildListOnce_RadioButton.Size = new System.Drawing.Size(162, 19);
            this.BuildListOnce_RadioButton.TabIndex = 9;
            this.BuildListOnce_RadioButton.TabStop = true;
            this.BuildListOnce_RadioButton.Text = "Build List Now Once Only";
            this.Form_ToolTips.SetToolTip(this.BuildListOnce_RadioButton, "Select this option to build the list now, and never refresh it");
            this.BuildListOnce_RadioButton.UseVisualStyleBackColor = true;
            this.BuildListOnce_RadioButton.CheckedChanged += new System.EventHandler(this.BuildListOnce_RadioButton_CheckedChanged);
            // 
            // BuildListKFIStartup_RadioButton
            // 
            this.BuildListKFIStartup_RadioButton.AutoSize = true;
            this.ConnectorOptions_TableLayoutPanel.SetColumnSpan(this.BuildListKFIStartup_RadioButton, 2);
            this.BuildListKFIStartup_RadioButton.Location = new System.Drawing.Point(3, 53);
            this.BuildListKFIStartup_RadioButton.Name = "BuildListKFIStartup_RadioButton";
            this.BuildListKFIStartup_RadioButton.Size = new System.Drawing.Size(182, 19);
            this.BuildListKFIStartup_RadioButton.TabIndex = 10;
            this.BuildListKFIStartup_RadioButton.TabStop = true;
            this.BuildListKFIStartup_RadioButton.Text = "Build List At Each KFI Startup";
            this.Form_ToolTips.SetToolTip(this.BuildListKFIStartup_RadioButton, "Select this option to rebuild the list once when the KFI job loads");
            this.BuildListKFIStartup_RadioButton.UseVisualStyleBackColor = true;
            this.BuildListKFIStartup_RadioButton.CheckedChanged += new System.EventHandler(this.BuildListKFIStartup_RadioButton_CheckedChanged);
            // 
            // ReturnImageByPlaceHolder_RadioButton
            // 
            this.ReturnImageByPlaceHolder_RadioButton.AutoSize = true;
            this.ConnectorOptions_TableLayoutPanel.SetColumnSpan(this.ReturnImageByPlaceHolder_RadioButton, 2);
            this.ReturnImageByPlaceHolder_RadioButton.Location = new System.Drawing.Point(3, 128);
            this.ReturnImageByPlaceHolder_RadioButton.Name = "ReturnImageByPlaceHolder_RadioButton";
            this.ReturnImageByPlaceHolder_RadioButton.Size = new System.Drawing.Size(309, 19);
            this.ReturnImageByPlaceHolder_RadioButton.TabIndex = 13;
            this.ReturnImageByPlaceHolder_RadioButton.TabStop = true;
            this.ReturnImageByPlaceHolder_RadioButton.Text = "Return image based on a placeholder value <<F?>>";
            this.Form_ToolTips.SetToolTip(this.ReturnImageByPlaceHolder_RadioButton, "Return image in 2nd viewer based on placeholder value <<F?>>");
            this.ReturnImageByPlaceHolder_RadioButton.UseVisualStyleBackColor = true;
            this.ReturnImageByPlaceHolder_RadioButton.CheckedChanged += new System.EventHandler(this.ReturnImageByPlaceHolder_RadioButton_CheckedChanged);
            // 
            // BuildListDocument_RadioButton
            // 
            this.BuildListDocument_RadioButton.AutoSize = true;
            this.ConnectorOptions_TableLayoutPanel.SetColumnSpan(this.BuildListDocument_RadioButton, 2);
            this.BuildListDocument_RadioButton.Location = new System.Drawing.Point(3, 78);
            this.BuildListDocument_RadioButton.Name = "BuildListDocument_RadioButton";
            this.BuildListDocument_RadioButton.Size = new System.Drawing.Size(298, 19);
            this.BuildListDocument_RadioButton.TabIndex = 11;
            this.BuildListDocument_RadioButton.TabStop = true;
            this.BuildListDocument_RadioButton.Text = "Build List Each Time New Document Is Processed";
            this.Form_ToolTips.SetToolTip(this.BuildListDocument_RadioButton, "Select this option to rebuild the list every time this index field is accessed");
            this.BuildListDocument_RadioButton.UseVisualStyleBackColor = true;
            this.BuildListDocument_RadioButton.CheckedChanged += new System.EventHandler(this.BuildListDocument_RadioButton_CheckedChanged);
            // 
            // ReturnValueByPlaceHolder_RadioButton
            // 
            this.ReturnValueByPlaceHolder_RadioButton.AutoSize = true;
            this.ConnectorOptions_TableLayoutPanel.SetColumnSpan(this.ReturnValueByPlaceHolder_RadioButton, 2);
            this.ReturnValueByPlaceHolder_RadioButton.Location = new System.Drawing.Point(3, 103);
            this.ReturnValueByPlaceHolder_RadioButton.Name = "ReturnValueByPlaceHolder_RadioButton";
            this.ReturnValueByPlaceHolder_RadioButton.Size = new System.Drawing.Size(303, 19);
            this.ReturnValueByPlaceHolder_RadioButton.TabIndex = 12;
            this.ReturnValueByPlaceHolder_RadioButton.TabStop = true;
            this.ReturnValueByPlaceHolder_RadioButton.Text = "Return value based on a placeholder value <<F?>>";
            this.Form_ToolTips.SetToolTip(this.ReturnValueByPlaceHolder_RadioButton, "Return value based on placeholder value <<F?>>");
            this.ReturnValueByPlaceHolder_RadioButton.UseVisualStyleBackColor = true;
            this.ReturnValueByPlaceHolder_RadioButton.CheckedChanged += new System.EventHandler(this.ReturnValueByPlaceHolder_RadioButton_CheckedChanged);
            // 
            // SQLStatement_GroupBox
            // 
            this.SQLStatement_GroupBox.AutoSize = true;
            this.SQLStatement_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.SetColumnSpan(this.SQLStatement_GroupBox, 2);
            this.SQLStatement_GroupBox.Controls.Add(this.SQLStatement_TableLayoutPanel);
            this.SQLStatement_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SQLStatement_GroupBox.Location = new System.Drawing.Point(3, 270);
            this.SQLStatement_GroupBox.Name = "SQLStatement_GroupBox";
            this.SQLStatement_GroupBox.Size = new System.Drawing.Size(657, 251);
            this.SQLStatement_GroupBox.TabIndex = 2;
            this.SQLStatement_GroupBox.TabStop = false;
            this.SQLStatement_GroupBox.Text = "SQL Statement";
            // 
            // SQLStatement_TableLayoutPanel
            // 
            this.SQLStatement_TableLayoutPanel.AutoSize = true;
            this.SQLStatement_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.SQLStatement_TableLayoutPanel.ColumnCount = 1;
            this.SQLStatement_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.SQLStatement_TableLayoutPanel.Controls.Add(this.SQLStatement_TextBox, 0, 0);
            this.SQLStatement_TableLayoutPanel.Controls.Add(this.SQLResults_TextBox, 0, 3);
            this.SQLStatement_TableLayoutPanel.Controls.Add(this.Results_DataGridView, 0, 2);
            this.SQLStatement_TableLayoutPanel.Controls.Add(this.OdbcParameter_FlowLayoutPanel, 0, 1);
            this.SQLStatement_TableLayoutPanel.Controls.Add(this.FieldValue_FlowLayoutPanel, 0, 4);
            this.SQLStatement_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SQLStatement_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.SQLStatement_TableLayoutPanel.Name = "SQLStatement_TableLayoutPanel";
            this.SQLStatement_TableLayoutPanel.RowCount = 5;
            this.SQLStatement_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.SQLStatement_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SQLStatement_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.SQLStatement_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SQLStatement_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SQLStatement_TableLayoutPanel.Size = new System.Drawing.Size(651, 231);
            this.SQLStatement_TableLayoutPanel.TabIndex = 2;
            // 
            // SQLStatement_TextBox
            // 
            this.SQLStatement_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SQLStatement_TextBox.Location = new System.Drawing.Point(3, 3);
            this.SQLStatement_TextBox.Multiline = true;
            this.SQLStatement_TextBox.Name = "SQLStatement_TextBox";
            this.SQLStatement_TextBox.Size = new System.Drawing.Size(645, 51);
            this.SQLStatement_TextBox.TabIndex = 18;
            this.Form_ToolTips.SetToolTip(this.SQLStatement_TextBox, "Enter your properly contructed SQL statement here (e.g. select tablename.columnname from tablename)");
            this.SQLStatement_TextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SQLStatement_TextBox_KeyDown);
            // 
            // SQLResults_TextBox
            // 
            this.SQLResults_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.SQLResults_TextBox.ForeColor = System.Drawing.Color.Blue;
            this.SQLResults_TextBox.Location = new System.Drawing.Point(3, 174);
            this.SQLResults_TextBox.Name = "SQLResults_TextBox";
            this.SQLResults_TextBox.ReadOnly = true;
            this.SQLResults_TextBox.Size = new System.Drawing.Size(645, 21);
            this.SQLResults_TextBox.TabIndex = 1;
            // 
            // Results_DataGridView
            // 
            this.Results_DataGridView.AllowUserToAddRows = false;
            this.Results_DataGridView.AllowUserToDeleteRows = false;
            this.Results_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.Results_DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Results_DataGridView.Location = new System.Drawing.Point(3, 117);
            this.Results_DataGridView.Name = "Results_DataGridView";
            this.Results_DataGridView.ReadOnly = true;
            this.Results_DataGridView.RowHeadersVisible = false;
            this.Results_DataGridView.RowTemplate.Height = 24;
            this.Results_DataGridView.Size = new System.Drawing.Size(645, 51);
            this.Results_DataGridView.TabIndex = 19;
            this.Results_DataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.Results_DataGridView_DataError);
            // 
            // OdbcParameter_FlowLayoutPanel
            // 
            this.OdbcParameter_FlowLayoutPanel.AutoSize = true;
            this.OdbcParameter_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.OdbcParameter_FlowLayoutPanel.Controls.Add(this.UseOutputParameter_CheckBox);
            this.OdbcParameter_FlowLayoutPanel.Controls.Add(this.OutputParameterName_Label);
            this.OdbcParameter_FlowLayoutPanel.Controls.Add(this.OutputParameterName_TextBox);
            this.OdbcParameter_FlowLayoutPanel.Controls.Add(this.OutputParameterType_ComboBox);
            this.OdbcParameter_FlowLayoutPanel.Controls.Add(this.OutputParameterSize_NumericUpDown);
            this.OdbcParameter_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OdbcParameter_FlowLayoutPanel.Location = new System.Drawing.Point(3, 60);
            this.OdbcParameter_FlowLayoutPanel.Name = "OdbcParameter_FlowLayoutPanel";
            this.OdbcParameter_FlowLayoutPanel.Size = new System.Drawing.Size(645, 51);
            this.OdbcParameter_FlowLayoutPanel.TabIndex = 21;
            // 
            // UseOutputParameter_CheckBox
            // 
            this.UseOutputParameter_CheckBox.AutoSize = true;
            this.OdbcParameter_FlowLayoutPanel.SetFlowBreak(this.UseOutputParameter_CheckBox, true);
            this.UseOutputParameter_CheckBox.Location = new System.Drawing.Point(3, 3);
            this.UseOutputParameter_CheckBox.Name = "UseOutputParameter_CheckBox";
            this.UseOutputParameter_CheckBox.Size = new System.Drawing.Size(225, 19);
            this.UseOutputParameter_CheckBox.TabIndex = 20;
            this.UseOutputParameter_CheckBox.Text = "Use output parameter to return value";
            this.UseOutputParameter_CheckBox.UseVisualStyleBackColor = true;
            this.UseOutputParameter_CheckBox.CheckedChanged += new System.EventHandler(this.UseOutputParameter_CheckBox_CheckedChanged);
            // 
            // OutputParameterName_Label
            // 
            this.OutputParameterName_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.OutputParameterName_Label.AutoSize = true;
            this.OutputParameterName_Label.Location = new System.Drawing.Point(6, 29);
            this.OutputParameterName_Label.Margin = new System.Windows.Forms.Padding(6, 0, 3, 3);
            this.OutputParameterName_Label.Name = "OutputParameterName_Label";
            this.OutputParameterName_Label.Size = new System.Drawing.Size(105, 15);
            this.OutputParameterName_Label.TabIndex = 21;
            this.OutputParameterName_Label.Text = "Parameter Name:";
            // 
            // OutputParameterName_TextBox
            // 
            this.OutputParameterName_TextBox.Location = new System.Drawing.Point(117, 25);
            this.OutputParameterName_TextBox.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.OutputParameterName_TextBox.MinimumSize = new System.Drawing.Size(150, 4);
            this.OutputParameterName_TextBox.Name = "OutputParameterName_TextBox";
            this.OutputParameterName_TextBox.Size = new System.Drawing.Size(150, 21);
            this.OutputParameterName_TextBox.TabIndex = 22;
            // 
            // OutputParameterType_ComboBox
            // 
            this.OutputParameterType_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.OutputParameterType_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.OutputParameterType_ComboBox.FormattingEnabled = true;
            this.OutputParameterType_ComboBox.Location = new System.Drawing.Point(273, 25);
            this.OutputParameterType_ComboBox.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.OutputParameterType_ComboBox.MinimumSize = new System.Drawing.Size(100, 0);
            this.OutputParameterType_ComboBox.Name = "OutputParameterType_ComboBox";
            this.OutputParameterType_ComboBox.Size = new System.Drawing.Size(100, 23);
            this.OutputParameterType_ComboBox.TabIndex = 23;
            this.Form_ToolTips.SetToolTip(this.OutputParameterType_ComboBox, "Select the type of parameter value (ie. VARCHAR)");
            // 
            // OutputParameterSize_NumericUpDown
            // 
            this.OutputParameterSize_NumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.OutputParameterSize_NumericUpDown.Location = new System.Drawing.Point(379, 26);
            this.OutputParameterSize_NumericUpDown.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.OutputParameterSize_NumericUpDown.Maximum = new decimal(new int[] { 2000, 0, 0, 0 });
            this.OutputParameterSize_NumericUpDown.MinimumSize = new System.Drawing.Size(50, 0);
            this.OutputParameterSize_NumericUpDown.Name = "OutputParameterSize_NumericUpDown";
            this.OutputParameterSize_NumericUpDown.Size = new System.Drawing.Size(50, 21);
            this.OutputParameterSize_NumericUpDown.TabIndex = 24;
            this.Form_ToolTips.SetToolTip(this.OutputParameterSize_NumericUpDown, "Enter the size of the parameter value (ie. 255)");
            // 
            // FieldValue_FlowLayoutPanel
            // 
            this.FieldValue_FlowLayoutPanel.AutoSize = true;
            this.FieldValue_FlowLayoutPanel.Controls.Add(this.FieldValue_Label);
            this.FieldValue_FlowLayoutPanel.Controls.Add(this.FieldValue_TextBox);
            this.FieldValue_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FieldValue_FlowLayoutPanel.Location = new System.Drawing.Point(3, 201);
            this.FieldValue_FlowLayoutPanel.Name = "FieldValue_FlowLayoutPanel";
            this.FieldValue_FlowLayoutPanel.Size = new System.Drawing.Size(645, 27);
            this.FieldValue_FlowLayoutPanel.TabIndex = 22;
            this.FieldValue_FlowLayoutPanel.WrapContents = false;
            // 
            // FieldValue_Label
            // 
            this.FieldValue_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.FieldValue_Label.AutoSize = true;
            this.FieldValue_Label.Location = new System.Drawing.Point(3, 6);
            this.FieldValue_Label.Name = "FieldValue_Label";
            this.FieldValue_Label.Size = new System.Drawing.Size(120, 15);
            this.FieldValue_Label.TabIndex = 0;
            this.FieldValue_Label.Text = "Field Value Override:";
            // 
            // FieldValue_TextBox
            // 
            this.FieldValue_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.FieldValue_TextBox.Location = new System.Drawing.Point(129, 3);
            this.FieldValue_TextBox.Name = "FieldValue_TextBox";
            this.FieldValue_TextBox.Size = new System.Drawing.Size(513, 21);
            this.FieldValue_TextBox.TabIndex = 1;
            this.Form_ToolTips.SetToolTip(this.FieldValue_TextBox, "Enter database placeholders here to extract only part of the query results (the remaining results can be extracted using database placeholders from other fields)");
            // 
            // Test_Button
            // 
            this.Test_Button.AutoSize = true;
            this.Test_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Test_Button.Location = new System.Drawing.Point(3, 3);
            this.Test_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Test_Button.Name = "Test_Button";
            this.Test_Button.Size = new System.Drawing.Size(95, 30);
            this.Test_Button.TabIndex = 20;
            this.Test_Button.Text = "Test";
            this.Form_ToolTips.SetToolTip(this.Test_Button, "Test the SQL statement and display the results");
            this.Test_Button.UseVisualStyleBackColor = true;
            this.Test_Button.Click += new System.EventHandler(this.Test_Button_Click);
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.AutoSize = true;
            this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_Button.Location = new System.Drawing.Point(228, 3);
            this.Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new System.Drawing.Size(95, 30);
            this.Cancel_Button.TabIndex = 0;
            this.Cancel_Button.Text = "&Cancel";
            this.Form_ToolTips.SetToolTip(this.Cancel_Button, "Ignore any settings changes");
            this.Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            this.OK_Button.AutoSize = true;
            this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.OK_Button.Location = new System.Drawing.Point(127, 3);
            this.OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new System.Drawing.Size(95, 30);
            this.OK_Button.TabIndex = 23;
            this.OK_Button.Text = "&OK";
            this.Form_ToolTips.SetToolTip(this.OK_Button, "Accept any settings changes");
            this.OK_Button.UseVisualStyleBackColor = true;
            this.OK_Button.Click += new System.EventHandler(this.OK_Button_Click);
            // 
            // Print_Button
            // 
            this.Print_Button.AutoSize = true;
            this.Print_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Print_Button.Location = new System.Drawing.Point(26, 3);
            this.Print_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Print_Button.Name = "Print_Button";
            this.Print_Button.Size = new System.Drawing.Size(95, 30);
            this.Print_Button.TabIndex = 22;
            this.Print_Button.Text = "&Print";
            this.Form_ToolTips.SetToolTip(this.Print_Button, "Print this form");
            this.Print_Button.UseVisualStyleBackColor = true;
            this.Print_Button.Click += new System.EventHandler(this.Print_Button_Click);
            // 
            // Hints_Button
            // 
            this.Hints_Button.AutoSize = true;
            this.Hints_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Hints_Button.Location = new System.Drawing.Point(104, 3);
            this.Hints_Button.MinimumSize = new System.Drawing.Size(30, 30);
            this.Hints_Button.Name = "Hints_Button";
            this.Hints_Button.Size = new System.Drawing.Size(30, 30);
            this.Hints_Button.TabIndex = 21;
            this.Hints_Button.Text = "?";
            this.Form_ToolTips.SetToolTip(this.Hints_Button, "Show Hints");
            this.Hints_Button.UseVisualStyleBackColor = true;
            this.Hints_Button.Click += new System.EventHandler(this.Hints_Button_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.Test_Button);
            this.flowLayoutPanel1.Controls.Add(this.Hints_Button);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 527);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(325, 36);
            this.flowLayoutPanel1.TabIndex = 24;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel2.Controls.Add(this.Cancel_Button);
            this.flowLayoutPanel2.Controls.Add(this.OK_Button);
            this.flowLayoutPanel2.Controls.Add(this.Print_Button);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(334, 527);
            this.flowLayoutPanel2.MinimumSize = new System.Drawing.Size(95, 30);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(326, 36);
            this.flowLayoutPanel2.TabIndex = 25;
            this.flowLayoutPanel2.WrapContents = false;
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.AutoSize = true;
            this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.ColumnCount = 2;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.Main_TableLayoutPanel.Controls.Add(this.ConnectionDetails_GroupBox, 0, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.flowLayoutPanel2, 1, 2);
            this.Main_TableLayoutPanel.Controls.Add(this.ConnectorOptions_GroupBox, 1, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.flowLayoutPanel1, 0, 2);
            this.Main_TableLayoutPanel.Controls.Add(this.SQLStatement_GroupBox, 0, 1);
            this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 3;
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.Size = new System.Drawing.Size(663, 566);
            this.Main_TableLayoutPanel.TabIndex = 26;
            // 
            // elementHost1
            // 
            this.ConnectionDetails_TableLayoutPanel.SetColumnSpan(this.elementHost1, 3);
            this.elementHost1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost1.Location = new System.Drawing.Point(3, 3);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(313, 199);
            this.elementHost1.TabIndex = 11;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.dataSourceConnectionEditorView1;
            // 
            // KFI_ODBC_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(663, 566);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(679, 604);
            this.Name = "KFI_ODBC_Form";
            this.Text = "KFI ODBC Settings";
            this.ConnectionDetails_GroupBox.ResumeLayout(false);
            this.ConnectionDetails_GroupBox.PerformLayout();
            this.ConnectionDetails_TableLayoutPanel.ResumeLayout(false);
            this.ConnectionDetails_TableLayoutPanel.PerformLayout();
            this.ConnectorOptions_GroupBox.ResumeLayout(false);
            this.ConnectorOptions_GroupBox.PerformLayout();
            this.ConnectorOptions_TableLayoutPanel.ResumeLayout(false);
            this.ConnectorOptions_TableLayoutPanel.PerformLayout();
            this.ImageRetrievalOptions_FlowLayoutPanel.ResumeLayout(false);
            this.ImageRetrievalOptions_FlowLayoutPanel.PerformLayout();
            this.SQLStatement_GroupBox.ResumeLayout(false);
            this.SQLStatement_GroupBox.PerformLayout();
            this.SQLStatement_TableLayoutPanel.ResumeLayout(false);
            this.SQLStatement_TableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Results_DataGridView)).EndInit();
            this.OdbcParameter_FlowLayoutPanel.ResumeLayout(false);
            this.OdbcParameter_FlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OutputParameterSize_NumericUpDown)).EndInit();
            this.FieldValue_FlowLayoutPanel.ResumeLayout(false);
            this.FieldValue_FlowLayoutPanel.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
