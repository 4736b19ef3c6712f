/*
 * Edits one field's ODBC lookup settings through a modal dialog. ShowOdbcForm stores the KFI,
 * field, settings object and form options in fields, then shows the dialog with LoadSettings as
 * its loader. LoadSettings fills the controls from the OdbcLookupSettings, showing placeholders in
 * long format, and binds a WPF connection editor through DataSourceConnectionEditorPresenter. The
 * lookup-type radio buttons map to OdbcLookupTypes through ConnectorOption, and their handlers
 * call SetupConnectorSettings, which relabels the SQL box and shows or enables the dependent
 * panels. SaveSettings writes every control back into the same settings object in short
 * placeholder format, and OK, Test and Configure Search each call it first. This means Test and
 * Configure Search change the caller's object even before OK is pressed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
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
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.IO;
using PriraTor.Core.Kfis.Odbc;
using PriraTor.Core.Placeholders;
using PriraTor.Data;
using PriraTor.Data.CsvDb;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.Wpf.DataSourceConnectionEditor;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Documents.Abstractions;
using PriraTor.IO;
using PriraTor.Kfis.Data;
using PriraTor.Placeholders;
using PriraTor.Windows.Native;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class KfiOdbc_Form : FenveTia, IDataSourceQueryEditorPresenter
    {
        private const string MODULE_NAME = "KFI ODBC Form";

        /// <summary>
        /// The KFI whose fields supply the placeholder converters; it is also passed to the image
        /// lookup when testing.
        /// </summary>
        private KfiConfiguration _currentKfi;
        private KfiFieldConfiguration _currentField;
        /// <summary>
        /// The caller's settings object. SaveSettings assigns to it directly, so edits reach the
        /// caller without a copy being returned.
        /// </summary>
        private OdbcLookupSettings _lookupSettings;
        /// <summary>
        /// Caller-chosen limits on which lookup types and optional panels this dialog offers.
        /// </summary>
        private FormSettings _formOptions;
        private PlaceholderReplacer _placeholderReplacer;
        private IItemProgressFactory _itemProgressFactory;
        /// <summary>
        /// Taken from the app context in ShowOdbcForm and loaded on demand before the lookups
        /// editor opens.
        /// </summary>
        private CsvDatabase _lookupsCache;
        /// <summary>
        /// True only while LoadSettings runs. The CheckedChanged handlers check it so that setting
        /// radio buttons from the stored settings does not run SetupConnectorSettings once per
        /// toggle; LoadSettings calls it once at the end instead.
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// Two-way map between parameter types and combo box text. LoadSettings indexes it by enum
        /// to select text, and SaveSettings indexes it by the combo text to get the enum back. It
        /// is built in LoadSettings, so it is null before that runs.
        /// </summary>
        private ValueMapper<OdbcParameterTypes, string> _dbParameterTypesMapper;
        /// <summary>
        /// Created in LoadSettings. DataSourceSupportsBlobs, UpdateConnectionOptions and
        /// SaveSettings read it, so they depend on LoadSettings having run.
        /// </summary>
        private DataSourceConnectionEditorPresenter _connectionSettingsPresenter;
        private readonly IEventNotifier _eventNotifier;

        #region FormSettings subclass

#pragma warning disable CS8618 // Non-nullable field is uninitialized. Consider declaring as nullable.
    /// <summary>
    /// Options supplied by each caller of ShowOdbcForm to shape the dialog for one kind of field.
    /// </summary>
    internal class FormSettings
    {
            public required string FormTitle { get; init; }
            /// <summary>
            /// Each lookup-type radio button is enabled only when its type appears in this array,
            /// tested with Contains.
            /// </summary>
            public required OdbcLookupTypes[] EnableLookupTypes { get; init; }
            /// <summary>
            /// Enables the output parameter row only together with the placeholder lookup type; see
            /// SetupConnectorSettings.
            /// </summary>
            public bool EnableOutputParameter { get; init; }
            /// <summary>
            /// Gates both the fallback text box and the placeholder-mode route to Configure Search.
            /// </summary>
            public bool AllowFallbackSearch { get; init; }
            /// <summary>
            /// Shows the field value override row only for the lookup types that set
            /// fieldValueIsMapped in SetupConnectorSettings.
            /// </summary>
            public bool EnableFieldValueOverride { get; set; }
        }
#pragma warning restore CS8618 // Non-nullable field is uninitialized. Consider declaring as nullable.
        #endregion

        #region Constructor

        public KfiOdbc_Form(
            AppContext app_context,
            IEventNotifier event_notifier,
            ILogger logger)
            : base(app_context, logger)
        {
            _eventNotifier = event_notifier;

            // Builds the designer controls only; nothing is read from settings until ShowOdbcForm
            // runs LoadSettings.
            InitializeComponent();
        }

        #endregion

        #region Form Handlers

        private void OK_Button_Click(object sender, EventArgs e)
        {
            // A blank SQL statement is accepted only when the lookup is Disabled; any other type
            // needs text in the SQL box.
            if ((!String.IsNullOrEmpty(SQLStatement_TextBox.Text)) || Disabled_RadioButton.Checked)
            {
                // If saving fails, for example because the connection editor rejects its values,
                // no DialogResult is set and the dialog stays open.
                if (!SaveSettings())
                    return;

                if (ConnectorOption == OdbcLookupTypes.UserSearch)
                {
                    // The search column flags live on the field rather than in the lookup
                    // settings, so without a field there is nothing to count.
                    if (_currentField is not null)
                    {
                        int numberSearch = 0;
                        int numberResults = 0;
                        int numberOutput = 0;
                        // Counts the columns flagged for searching, showing and output separately;
                        // one column can count toward all three.
                        for (int row = 0; row < _currentField.DbSearch.Columns.Count; row++)
                        {
                            DbSearchColumnConfiguration searchColumn = _currentField.DbSearch.Columns[row];
                            if (searchColumn.AllowSearching)
                                numberSearch++;
                            if (searchColumn.ShowInResults)
                                numberResults++;
                            if (searchColumn.IncludeInOutput)
                                numberOutput++;
                        }

                        // All three counts must be at least one. For example, two searchable
                        // columns with none shown in results gives numberResults 0, which fails.
                        // The type is then forced to Disabled and saved again so the stored
                        // LookupType matches, and the method returns without a DialogResult,
                        // leaving the dialog open.
                        if (ConnectorOption == OdbcLookupTypes.UserSearch)
                            if (numberSearch == 0 || numberResults == 0 || numberOutput == 0)
                            {
                                _logger.LogWarning("KFI ODBC Form: OK_Button_Click - Disabling lookup as search columns are not properly configured");
                                MessageBox.Show("Disabling lookup as search columns are not properly configured. \n" +
                                                "Press Configure Search to set the search columns.",
                                                "Lookup Disabled");
                                ConnectorOption = OdbcLookupTypes.Disabled;
                                SaveSettings();
                                return;
                            }
                    }
                }
                // Setting DialogResult closes the modal form; the OK button has no DialogResult of
                // its own in the designer.
                DialogResult = DialogResult.OK;
            }
            else
            {
                // Reached when the SQL box is empty and the lookup is not Disabled; focus moves to
                // the SQL box so the user can fill it in.
                _logger.LogWarning("KFI ODBC Form: ODBC SQL Statement must not be blank");
                MessageBox.Show("ODBC SQL Statement must not be blank.");
                SQLStatement_TextBox.Focus();
            }
        }

        /// <summary>
        /// CheckedChanged fires when a button is cleared as well as when it is checked. This
        /// handler, like the ones below, passes its own fixed type either way, so
        /// SetupConnectorSettings can also run for the button being cleared.
        /// </summary>
        private void UserSearch_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
                SetupConnectorSettings(OdbcLookupTypes.UserSearch);
        }

        private void ReturnImageByPlaceHolder_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
                SetupConnectorSettings(OdbcLookupTypes.ProcessFileBasedOnReturnedFileValue);
        }

        private void Disabled_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
                SetupConnectorSettings(OdbcLookupTypes.Disabled);
        }

        private void BuildListOnce_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
                SetupConnectorSettings(OdbcLookupTypes.BuildListOnce);
        }

        /// <summary>
        /// The KFI-startup button maps to BuildListEveryTime.
        /// </summary>
        private void BuildListKFIStartup_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
                SetupConnectorSettings(OdbcLookupTypes.BuildListEveryTime);
        }

        /// <summary>
        /// The per-document button maps to BuildListEveryKFI.
        /// </summary>
        private void BuildListDocument_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
                SetupConnectorSettings(OdbcLookupTypes.BuildListEveryKFI);
        }

        private void ReturnValueByPlaceHolder_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
                SetupConnectorSettings(OdbcLookupTypes.PlaceholderDatasourceLookupWithFallback);
        }

        private void ConfigureSearch_Button_Click(object sender, EventArgs e)
        {
            try
            {
                // Thrown inside the try, so the catch below logs it and the search form does not
                // open.
                if (_currentField is null)
                    throw new System.Diagnostics.UnreachableException("_currentField should not be null when configuring a user search");

                // Update settings with any changes the user has made on this form (e.g. database settings)
                SaveSettings();

                // These values must be set before the user can configure the database search
                if ((string.IsNullOrEmpty(SQLStatement_TextBox.Text))
                    && (string.IsNullOrEmpty(Fallback_TextBox.Text)))
                {
                    MessageBox.Show("SQL Statement is a mandatory field.");
                    SQLStatement_TextBox.Focus();
                    return;
                }

                // The window effect lasts only while the search form is shown and is disposed with
                // it; both using scopes end together.
                using (var effect = new TransparentWindowEffect(this.Handle))
                using (var form = new DbSearchConfig_Form(_appContext, _logger))
                {
                    // Builds an editable search model from the field's columns and the current
                    // lookup settings, which SaveSettings has just refreshed.
                    DbSearchSettings dbSearchSettings = DbSearchSettings.CreateFromOdbcLookupSettings(
                        _currentField,
                        _lookupSettings);

                    // _owner is the parent window held by the base form; the search dialog is
                    // parented to it rather than to this form.
                    DialogResult result = form.ShowDialog(_owner, dbSearchSettings, _placeholderReplacer, _appContext);

                    // Only OK copies the edited columns back into the field's DbSearch. Abort
                    // means the table could not be read, and any other result discards the edits.
                    if (result == DialogResult.OK)
                        dbSearchSettings.ApplyToDbSearchColumns(_currentField.DbSearch);
                    else if (result == DialogResult.Abort)
                        MessageBox.Show(
                            "Unable to display the Configure Search page. " +
                            "\n\nPlease check the supplied table name and ODBC settings.",
                            "Invalid Table/View",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    else
                        return;
                }
            }
            catch (Exception ex)
            {
                // Errors here are logged only; the user sees no message.
                _logger.LogError("{ex}", ex);
            }
        }

        private void EditLookups_Button_Click(object sender, EventArgs e)
        {
            _logger.LogInformation("Fetching Cached Lookups");
            FormUtil.SetWaitCursor(this);
            try
            {
                // A missing cache and a failed load both fall to the else branch, because a null
                // result is not true.
                if (_lookupsCache?.Load(false) is true)
                {
                    // Invalid tables are reported, but the editor still opens for the tables that
                    // did load.
                    if (_lookupsCache.InvalidTables.Any())
                    {
                        LookupsEditorUtil.ShowInvalidLookupsMessage(_lookupsCache.InvalidTables);
                    }

                    _logger.LogInformation("Showing Lookups Form");

                    // Both using declarations end with the if block, so the effect is removed once
                    // the editor closes.
                    using var effect = new TransparentWindowEffect(this.Handle);
                    using var frmLookup = new Lookup_Form(_appContext, _logger);
                    frmLookup.ShowLookupsEditor(_owner);
                }
                else
                {
                    // The second argument is the empty caption passed to the shared notification
                    // helper.
                    LoggingNotification.LogErrorAndShowUser("Unable to refresh Lookups cache. Lookups Editor could not be opened.", string.Empty);
                }
            }
            finally
            {
                // Restores the cursor whether the load succeeds, fails or throws.
                FormUtil.SetDefaultCursor(this);
            }
        }

        private void Explorer_Button_Click(object sender, EventArgs e)
        {
            try
            {
                // Creates the lookups folder first so the shell always has an existing folder to
                // open.
                string lookupFolderPath = AppFolderPaths.Lookups(_appContext);
                if (!System.IO.Directory.Exists(lookupFolderPath))
                    System.IO.Directory.CreateDirectory(lookupFolderPath);

                _logger.LogInformation("Opening Lookups folder: " + lookupFolderPath);

                // UseShellExecute is needed for a folder path, because in .NET it defaults to
                // false and the path would then be started as an executable.
                var psi = new System.Diagnostics.ProcessStartInfo(lookupFolderPath)
                {
                    UseShellExecute = true
                };

                System.Diagnostics.Process.Start(psi);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                MessageBox.Show("Error while opening Explorer:\n" + ex.Message);
            }
        }

        /// <summary>
        /// Builds fixed help text, shows it and also writes it to the log.
        /// </summary>
        private void Hints_Button_Click(object sender, EventArgs e)
        {
            var sHelp = "1. You must specify a valid ODBC DSN, Userid and password\n\n";
            sHelp += "2. You must use a valid statement in the SQL Statement\n\n";
            sHelp += "3. You can test your SQL statement using the TEST button, and scroll down through the results list\n\n";
            sHelp += "4. If you don't know the table name try 1 of the following SQL Statements (then press the TEST Button)\n";
            sHelp += "    a. 'sp_tables' - to display a list of SQL Server tables.\n";
            sHelp += "    b. 'select * from user_tables' - to display a list of Oracle tables.\n\n";
            sHelp += "5. If you don't know the column names try 1 of the following SQL Statements (then press the TEST Button)\n";
            sHelp += "    a. 'sp_columns @table_name' - to display a list of SQL Server table columns.\n";
            sHelp += "    b. 'desc table_name' - to display list of Oracle table columns.\n";
            sHelp += "    c. 'table_name' - then activate and click the Configure Search button to display list of table columns.\n\n";
            MessageBox.Show(sHelp);
            _logger.LogInformation("ODBC Configuration Hints: " + sHelp);
        }

        private void Print_Button_Click(object sender, EventArgs e)
        {
            FormPrinter.PrintForm(this, _logger);
        }

        /// <summary>
        /// Passes CancellationToken.None, so a running test cannot be cancelled. TestSettings
        /// catches its own exceptions, which keeps them from escaping this async void handler.
        /// </summary>
        private async void Test_Button_Click(object sender, EventArgs e)
        {
            await TestSettings(CancellationToken.None);
        }

        /// <summary>
        /// Maps between the seven radio buttons and a lookup type in both directions.
        /// </summary>
        private OdbcLookupTypes ConnectorOption
        {
            get
            {
                // Checks the buttons in a fixed order and returns the first checked one; when none
                // is checked, Disabled is returned.
                if (Disabled_RadioButton.Checked) return OdbcLookupTypes.Disabled;
                if (BuildListOnce_RadioButton.Checked) return OdbcLookupTypes.BuildListOnce;
                if (BuildListKFIStartup_RadioButton.Checked) return OdbcLookupTypes.BuildListEveryTime;
                if (BuildListDocument_RadioButton.Checked) return OdbcLookupTypes.BuildListEveryKFI;
                if (ReturnValueByPlaceHolder_RadioButton.Checked) return OdbcLookupTypes.PlaceholderDatasourceLookupWithFallback;
                if (UserSearch_RadioButton.Checked) return OdbcLookupTypes.UserSearch;
                if (ReturnImageByPlaceHolder_RadioButton.Checked) return OdbcLookupTypes.ProcessFileBasedOnReturnedFileValue;

                return OdbcLookupTypes.Disabled;
            }
            set
            {
                // Each assignment is true for at most one button. While _isLoading is false these
                // assignments fire the CheckedChanged handlers, which rerun
                // SetupConnectorSettings.
                Disabled_RadioButton.Checked = (value == OdbcLookupTypes.Disabled);
                BuildListOnce_RadioButton.Checked = (value == OdbcLookupTypes.BuildListOnce);
                BuildListKFIStartup_RadioButton.Checked = (value == OdbcLookupTypes.BuildListEveryTime);
                BuildListDocument_RadioButton.Checked = (value == OdbcLookupTypes.BuildListEveryKFI);
                ReturnValueByPlaceHolder_RadioButton.Checked = (value == OdbcLookupTypes.PlaceholderDatasourceLookupWithFallback);
                ReturnImageByPlaceHolder_RadioButton.Checked = (value == OdbcLookupTypes.ProcessFileBasedOnReturnedFileValue);

                // The image options are enabled only for the image lookup type.
                ImageRetrievalOptions_FlowLayoutPanel.Enabled = value == OdbcLookupTypes.ProcessFileBasedOnReturnedFileValue;
                UserSearch_RadioButton.Checked = (value == OdbcLookupTypes.UserSearch);
                // This enables Configure Search only for user search; SetupConnectorSettings can
                // later enable it for placeholder lookups that have a fallback.
                ConfigureSearch_Button.Enabled = (value == OdbcLookupTypes.UserSearch);
            }
        }

        internal bool ShowOdbcForm(
            IWin32Window owner,
            KfiConfiguration kfi,
            KfiFieldConfiguration current_field,
            OdbcLookupSettings lookup_settings,
            FormSettings form_options,
            PlaceholderReplacer placeholder_replacer,
            IItemProgressFactory item_progress_factory)
        {
            // All inputs are kept in fields because LoadSettings, SaveSettings and the handlers
            // run later without parameters.
            _currentKfi = kfi;
            _currentField = current_field;
            _lookupSettings = lookup_settings;
            _formOptions = form_options;
            _placeholderReplacer = placeholder_replacer;
            _lookupsCache = _appContext.Lookups;
            _itemProgressFactory = item_progress_factory;

            Text = _formOptions.FormTitle;

            // Cannot return show dialog or else form gets closes right aways.
            DialogResult result = ShowOIDialog(owner, this.LoadSettings);
            // Runs after the dialog closes; it disposes any DataTable still bound from a test.
            ClearQueryResultsGrid();

            // Any result other than Cancel from ShowOIDialog is reported as accepted.
            return (result != DialogResult.Cancel);
        }

        private bool LoadSettings()
        {
            // Set before any control is touched and cleared in finally, so the CheckedChanged
            // handlers stay quiet even if loading throws.
            _isLoading = true;
            FormUtil.SetWaitCursor(this);
            try
            {
                // All placeholders are being converted so we can preview the query results
                PlaceholderConverter converter = PlaceholderConverterFactory.CreateLongFormatConverter(
                    _currentKfi,
                    _logger);

                // Only these three parameter types have combo text; the combo is filled from the
                // same mapper below, so saved text always maps back.
                _dbParameterTypesMapper = new ValueMapper<OdbcParameterTypes, string>()
                    .Add(OdbcParameterTypes.Text, "TEXT")
                    .Add(OdbcParameterTypes.Varchar, "VARCHAR")
                    .Add(OdbcParameterTypes.Integer, "INTEGER");

                DataSourceConnectionEditorSettings dataSourceConnectionEditorSettings
                    = DataSourceConnectionEditorSettingsMapper.Map(_lookupSettings.DataSource);

                // This form is passed as the IDataSourceQueryEditorPresenter, which supplies
                // CreateIntegrationContext at the end of this class.
                _connectionSettingsPresenter = new DataSourceConnectionEditorPresenter(
                    _appContext,
                    _appContext,
                    _appContext.Integrations,
                    this,
                    dataSourceConnectionEditorSettings,
                    _logger);

                // Connector changes in the WPF view must refresh the Edit Lookups button and BLOB
                // availability, which depend on the selected connector id.
                _connectionSettingsPresenter.SelectedConnectorChanged += OnSelectedConnectorIdChanged;

                // Binding the presenter as DataContext is what fills the hosted WPF editor.
                dataSourceConnectionEditorView1.DataContext = _connectionSettingsPresenter;

                // Placeholders are shown in long format for reading; SaveSettings converts them
                // back to short format.
                SQLStatement_TextBox.Text = converter.Convert(_lookupSettings.SqlStatement);
                Fallback_TextBox.Text = _lookupSettings.FallbackSearch;

                // A stored type can still be checked when its button is disabled here; the user
                // just cannot select it again after leaving it.
                Disabled_RadioButton.Enabled = _formOptions.EnableLookupTypes.Contains(OdbcLookupTypes.Disabled);
                BuildListOnce_RadioButton.Enabled = _formOptions.EnableLookupTypes.Contains(OdbcLookupTypes.BuildListOnce);
                BuildListKFIStartup_RadioButton.Enabled = _formOptions.EnableLookupTypes.Contains(OdbcLookupTypes.BuildListEveryTime);
                BuildListDocument_RadioButton.Enabled = _formOptions.EnableLookupTypes.Contains(OdbcLookupTypes.BuildListEveryKFI);
                ReturnValueByPlaceHolder_RadioButton.Enabled = _formOptions.EnableLookupTypes.Contains(OdbcLookupTypes.PlaceholderDatasourceLookupWithFallback);
                ReturnImageByPlaceHolder_RadioButton.Enabled = _formOptions.EnableLookupTypes.Contains(OdbcLookupTypes.ProcessFileBasedOnReturnedFileValue);
                UserSearch_RadioButton.Enabled = _formOptions.EnableLookupTypes.Contains(OdbcLookupTypes.UserSearch);

                // Runs while _isLoading is true, so the radio handlers skip their work and
                // SetupConnectorSettings is called once below.
                ConnectorOption = _lookupSettings.LookupType;

                // This value is overwritten by UpdateImageRetrievalOptions, which
                // SetupConnectorSettings calls at the end of loading.
                ImageRetrievalOptions_FlowLayoutPanel.Enabled = _formOptions.EnableLookupTypes.Contains(OdbcLookupTypes.ProcessFileBasedOnReturnedFileValue);
                // If the stored image type is neither value, both buttons are left unchecked, and
                // SaveSettings would then store UrlUncPath.
                Blob_RadioButton.Checked = _lookupSettings.ImageReturnType == OdbcImageReturnTypes.Blob;
                UrlUncPath_RadioButton.Checked = _lookupSettings.ImageReturnType == OdbcImageReturnTypes.UrlUncPath;

                // Clearing first keeps the list from gaining duplicate entries if settings are
                // loaded again.
                OutputParameterType_ComboBox.Items.Clear();
                OutputParameterType_ComboBox.Items.AddRange(
                    _dbParameterTypesMapper.Lookup(
                        OdbcParameterTypes.Text,
                        OdbcParameterTypes.Varchar,
                        OdbcParameterTypes.Integer)
                    .ToArray());

                UseOutputParameter_CheckBox.Checked = _lookupSettings.UseOutputParameter;
                OutputParameterName_TextBox.Text = _lookupSettings.OutputParameterName;
                // NumericUpDown rejects values outside 0 to 2000 with an exception. A stored size
                // of 4000 therefore lands in the catch below, and loading returns false.
                OutputParameterSize_NumericUpDown.Value = _lookupSettings.OutputParameterSize;
                FormUtil.SafeComboBoxTextSelect(OutputParameterType_ComboBox, _dbParameterTypesMapper[_lookupSettings.OutputParameterType]);

                FieldValue_TextBox.Text = converter.Convert(_lookupSettings.FieldValueOverride);

                // Order matters: the connection and output parameter states come first, then
                // SetupConnectorSettings applies the final lookup type, with the image options
                // refreshed through it.
                UpdateConnectionOptions();
                UpdateOutputParameterOptions();
                SetupConnectorSettings(ConnectorOption);

                return true;
            }
            catch (Exception ex)
            {
                // Any failure while loading is logged and reported to the dialog loader as false.
                _logger.LogError("{ex}", ex);
                return false;
            }
            finally
            {
                FormUtil.SetDefaultCursor(this);
                _isLoading = false;
            }
        }

        private bool SaveSettings()
        {
            FormUtil.SetWaitCursor(this);
            try
            {
                // We only need the short format placeholders (i.e. <<F1>>), so the numeric ones can be used at runtime
                PlaceholderConverter converter = PlaceholderConverterFactory.CreateShortFormatConverter(
                    _currentKfi,
                    _logger);

                // The connection editor validates its own fields. When they are invalid, nothing
                // below runs and the settings object is left as it was.
                var (valid, dataSourceConnectionEditorSettings) = _connectionSettingsPresenter.Save();
                if (!valid)
                    return false;

                _lookupSettings.DataSource = DataSourceConnectionEditorSettingsMapper.Map(dataSourceConnectionEditorSettings);

                // Placeholders are stored in short format, for example <<F1>>.
                _lookupSettings.SqlStatement = converter.Convert(SQLStatement_TextBox.Text);
                // The fallback table is kept only in placeholder mode; any other lookup type
                // stores an empty string even if the box has text.
                _lookupSettings.FallbackSearch = ReturnValueByPlaceHolder_RadioButton.Checked ? Fallback_TextBox.Text.Trim() : string.Empty;
                _lookupSettings.LookupType = ConnectorOption;
                // Anything other than a checked BLOB button is stored as UrlUncPath.
                _lookupSettings.ImageReturnType = Blob_RadioButton.Checked ? OdbcImageReturnTypes.Blob : OdbcImageReturnTypes.UrlUncPath;
                _lookupSettings.UseOutputParameter = UseOutputParameter_CheckBox.Checked;
                _lookupSettings.OutputParameterName = OutputParameterName_TextBox.Text;
                _lookupSettings.OutputParameterType = _dbParameterTypesMapper[OutputParameterType_ComboBox.Text];
                // The cast cannot overflow, because the control's maximum is 2000.
                _lookupSettings.OutputParameterSize = (int)OutputParameterSize_NumericUpDown.Value;

                // We need an expression value, otherwise there will be an error recognising / excuting the contents during KFI processing
                _lookupSettings.FieldValueOverride = converter.Convert(FieldValue_TextBox.Text);

                // Fields are assigned one by one, so an exception partway through leaves the
                // earlier ones already updated.
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
            finally
            {
                FormUtil.SetDefaultCursor(this);
            }
        }

        private async Task TestSettings(CancellationToken cancellation_token)
        {
            // Declared outside the try so the finally block can delete whatever temporary files
            // were created.
            string blob_file_path = string.Empty;
            string temp_file_path = string.Empty;

            try
            {
                // The lookup reads _lookupSettings rather than the controls, so the current form
                // values must be saved before it runs.
                if (!SaveSettings())
                    return;

                // The raw box text, with long placeholders, is used only for the checks below; the
                // lookup itself uses the saved settings.
                string sqlStatement = SQLStatement_TextBox.Text;
                SetSqlResultsText(string.Empty);

                ConnectorUIContext connectorUIContext = WinFormsConnectorUIContextFactory.Create(this, _logger);

                DataSourceLookupHandlerFactory dataSourceLookupHandlerFactory = _appContext.ConnectorServices.CreateDataSourceLookupHandlerFactory(_placeholderReplacer, connectorUIContext);

                if (!string.IsNullOrWhiteSpace(sqlStatement))
                {
                    // Matched case-insensitively at the very start of the text. For example,
                    // "insert into t values (1)" matches, but the same statement with a leading
                    // space does not and goes through the query branches instead.
                    if (sqlStatement.StartsWith("INSERT INTO", StringComparison.InvariantCultureIgnoreCase))
                    {
                        DbQueryResult insertResult = await KfiOdbc.ExecuteFieldOdbcLookupAsync(
                            dataSourceLookupHandlerFactory,
                            _lookupSettings,
                            string.Empty,
                            string.Empty,
                            cancellation_token,
                            _logger);

                        // An insert only reports success or failure; no grid is filled.
                        if (insertResult.Succeeded)
                        {
                            SetSqlResultsTextInformation("Insert Succeeded.");
                        }
                        else
                        {
                            SetSqlResultsTextWarning("Insert Failed: " + insertResult.ErrorMessage);
                        }

                    }
                    else if ((ConnectorOption == OdbcLookupTypes.Disabled)
                        || (ConnectorOption == OdbcLookupTypes.BuildListOnce)
                        || (ConnectorOption == OdbcLookupTypes.BuildListEveryTime)
                        || (ConnectorOption == OdbcLookupTypes.BuildListEveryKFI)
                        || (ConnectorOption == OdbcLookupTypes.PlaceholderDatasourceLookupWithFallback))
                    {
                        // Placeholder queries cannot be tested while they still contain "<<". The
                        // user is asked to put in a literal value instead.
                        if ((ConnectorOption == OdbcLookupTypes.PlaceholderDatasourceLookupWithFallback) && (sqlStatement.Contains("<<")))
                        {
                            MessageBox.Show("Unable to test with a placeholder value in the SQL statement.\n" +
                                            "Temporarily replace it with a real value and test, \n" +
                                            "then if that works put your placeholder back into the SQL statement.");
                            _logger.LogWarning("Unable to test using placeholders");
                        }
                        else
                        {
                            DbQueryResult lookupResult = await KfiOdbc.ExecuteFieldOdbcLookupAsync(
                                dataSourceLookupHandlerFactory,
                                _lookupSettings,
                                string.Empty,
                                string.Empty,
                                cancellation_token,
                                _logger);

                            if (lookupResult.Succeeded)
                            {
                                SetSqlResultsTextInformation("Query Succeeded.");
                                // Binding replaces and disposes any table from an earlier test. If
                                // binding fails, only the earlier success text remains.
                                if (FillDataGridViewFromQuery(lookupResult.DataTable, Results_DataGridView))
                                {
                                    // With zero rows the results text still reads Query Succeeded,
                                    // and the user is told separately that no rows came back.
                                    if (Results_DataGridView.RowCount == 0)
                                    {
                                        MessageBox.Show("Your SQL Query failed to return any rows.");
                                        _logger.LogWarning("SQL Query did not return any results");
                                        return;
                                    }
                                    else
                                    {
                                        SetSqlResultsTextInformation("Query Succeeded.");
                                    }
                                }
                            }
                            else
                            {
                                // Failure text goes to the read-only results box and to its
                                // tooltip.
                                SetSqlResultsTextWarning("Query Failed: " + lookupResult.ErrorMessage);
                            }
                        }
                    }
                    else if (ConnectorOption == OdbcLookupTypes.ProcessFileBasedOnReturnedFileValue)
                    {
                        _logger.LogInformation("Performing ODBC lookup for an image using placeholder field value(s)");

                        if (Blob_RadioButton.Checked)
                        {
                            // Reserves a temporary .tif path for the BLOB, and deletes any file
                            // already there before the lookup writes to it.
                            blob_file_path = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", _logger);

                            new LoggedSafeFileDeleter(_logger)
                                .Delete(blob_file_path);

                            _logger.LogInformation("Blob File Path: " + blob_file_path);
                        }

                        // The result is disposed when this branch ends.
                        using var lookupResult = await KfiOdbc.ExecuteFieldOdbcLookupReturningPlaceholdersAsync(
                            dataSourceLookupHandlerFactory,
                            _lookupSettings,
                            _currentKfi,
                            string.Empty,
                            blob_file_path,
                            _placeholderReplacer,
                            _eventNotifier,
                            cancellation_token,
                            _logger);

                        // Only a result with rows is shown; the first text row is used for both
                        // column names and the URL value.
                        if (lookupResult.RowsAffected > 0)
                        {
                            // Build the DataGridView columns from the returned values
                            string[] columns = lookupResult.TextResults.First().ToArray();

                            // The column count only grows, and only on an unbound grid; a grid bound
                            // to an earlier query test keeps its columns.
                            if (Results_DataGridView.DataSource == null)
                                Results_DataGridView.ColumnCount = Math.Max(columns.Length, Results_DataGridView.ColumnCount);

                            // Add the returned values in each column to our DataGridView
                            for (int i = 0; i < Math.Min(columns.Length, Results_DataGridView.ColumnCount); i++)
                            {
                                // Names columns up to the smaller of the two counts, so a bound
                                // grid with fewer columns leaves the extra returned values
                                // unnamed.
                                Results_DataGridView.Columns[i].Name = columns[i];
                            }

                            if (Blob_RadioButton.Checked)
                            {
                                temp_file_path = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", _logger);

                                new LoggedSafeFileDeleter(_logger)
                                    .Delete(temp_file_path);

                                // The render output folder is removed in the finally below,
                                // whether rendering succeeds or fails.
                                var folderPath = PathUtil.Combine(new[] { ApplicationInstance.TempFolder, "unknown_render" });

                                var options = new ImportRenderOptions
                                {
                                    TargetFolderPath = folderPath
                                };
                                try
                                {
                                    var renderer = FallbackImportRendererFactory.Create(_appContext.License, _logger);

                                    // Renders the downloaded BLOB file of unknown type into the
                                    // target folder. Progress is reported against this window, and
                                    // rendering cannot be cancelled.
                                    var renderResult = new UnknownFileTypeRenderer(_logger)
                                        .RenderDocument(blob_file_path,
                                                        renderer,
                                                        options,
                                                        WinFormsItemProgressFactory.WrapWinFormsOrPassThrough(
                                                           _itemProgressFactory,
                                                           this.Handle,
                                                           _logger),
                                                        CancellationToken.None);

                                    // A null or empty render result means nothing could be shown,
                                    // which is reported as a warning.
                                    if ((renderResult is not null) && renderResult.Any())
                                    {
                                        SetSqlResultsTextInformation("Image now loading into secondary viewer.");
                                        _logger.LogInformation("Loading document from BLOB into the 2nd viewer");
                                        SecondaryViewer_Form.ShowSecondaryViewer(
                                            _appContext,
                                            this,
                                            _logger,
                                            renderResult,
                                            0,
                                            true,
                                            string.Empty,
                                            Rectangle.Empty, true, true);
                                    }
                                    else
                                    {
                                        SetSqlResultsTextWarning("Failed to find a blob that could be loaded into the secondary image viewer.");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Render errors are logged only, so the outer catch and its
                                    // user message are not reached.
                                    _logger.LogError("{ex}", ex);
                                }
                                finally
                                {
                                    new LoggedSafeDirectoryDeleter(_logger)
                                        .Delete(options.TargetFolderPath);
                                }
                            }
                            else // has to be a URL or UNC path
                            {
                                // The first returned value is opened by the shell with whatever
                                // handler is associated with it, such as a URL or UNC path.
                                var urlOrUncPath = columns[0].ToString().Trim();
                                _logger.LogInformation("Launching URL/UNC path = " + urlOrUncPath);
                                var psi = new System.Diagnostics.ProcessStartInfo(urlOrUncPath)
                                {
                                    UseShellExecute = true
                                };

                                System.Diagnostics.Process.Start(psi);
                            }
                        }
                        else
                        {
                            // With no rows, only a log entry is written; the results box stays
                            // empty after being cleared above.
                            _logger.LogInformation("Zero rows returned by ODBC query");
                        }
                    }
                }
                else
                {
                    // A blank or whitespace-only statement is never sent to the data source.
                    MessageBox.Show("Please specify a SQL statement. Then try again.");
                    _logger.LogWarning("KFI ODBC Form: Error in TestSettings - Missing SQL Statement");
                }
                return;
            }
            catch (Exception ex)
            {
                // Any exception during the test, including one from launching a path, is logged
                // and shown to the user.
                LoggingNotification.LogErrorAndShowUser(
                    "An error occurred during testing:\n" + ex.Message,
                    "An Error Occurred");
                return;
            }
            finally
            {
                // Runs on every path, including the early returns, so temporary BLOB files do not
                // outlive the test.
                new LoggedSafeFileDeleter(_logger)
                    .Delete(blob_file_path);
                new LoggedSafeFileDeleter(_logger)
                    .Delete(temp_file_path);
            }
        }

        private bool FillDataGridViewFromQuery(DataTable data_table, DataGridView target_data_grid)
        {
            try
            {
                // ClearQueryResultsGrid works on Results_DataGridView, which is the grid that the
                // only caller passes here.
                ClearQueryResultsGrid();
                target_data_grid.DataSource = data_table;
                // Sizes the columns to the cells currently on screen rather than to all rows.
                target_data_grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// The datasource of a data grid view is a database table, that must be explicitly disposed.
        /// In addition, resetting the presenter's DataSource means any new reference  to the table will be changed.
        /// </summary>
        private void ClearQueryResultsGrid()
        {
            try
            {
                // Only a DataTable source is disposed. It is unbound first so the grid no longer
                // refers to a disposed table.
                if (Results_DataGridView.DataSource is DataTable dataTable)
                {
                    Results_DataGridView.DataSource = null;
                    dataTable.Dispose();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Applies the UI rules for one lookup type. The two flags record whether the type uses a
        /// mapped SQL statement or field value, and they drive the panel rules below the switch.
        /// </summary>
        private void SetupConnectorSettings(OdbcLookupTypes connector_option)
        {
            bool sqlStatementIsMapped = false;
            bool fieldValueIsMapped = false;

            switch (connector_option)
            {
                case OdbcLookupTypes.Disabled:
                case OdbcLookupTypes.BuildListOnce:
                case OdbcLookupTypes.BuildListEveryTime:
                case OdbcLookupTypes.BuildListEveryKFI:
                    SQLStatement_GroupBox.Text = "SQL Statement";
                    Form_ToolTips.SetToolTip(SQLStatement_TextBox, "Enter your properly constructed SQL statement here \n" +
                                                                                       "(e.g. select columnnamerequired from tablename)");
                    break;
                // Only placeholder lookups get both flags, which makes the output parameter row
                // possible.
                case OdbcLookupTypes.PlaceholderDatasourceLookupWithFallback:
                    SQLStatement_GroupBox.Text = "SQL Statement";
                    Form_ToolTips.SetToolTip(SQLStatement_TextBox, "Enter your properly constructed SQL statement here (e.g. select columnnamerequired from tablename where columnnamelookupvalue = '<<F1>>')");
                    sqlStatementIsMapped = true;
                    fieldValueIsMapped = true;
                    break;
                // User search reuses the SQL box for a table or view name, hence the new group
                // caption.
                case OdbcLookupTypes.UserSearch:
                    SQLStatement_GroupBox.Text = "Table or View Name";
                    Form_ToolTips.SetToolTip(SQLStatement_TextBox, "Enter the table or view name here");
                    fieldValueIsMapped = true;
                    break;
                case OdbcLookupTypes.ProcessFileBasedOnReturnedFileValue:
                    SQLStatement_GroupBox.Text = "SQL Statement";
                    Form_ToolTips.SetToolTip(SQLStatement_TextBox, "Enter your properly constructed SQL statement here (e.g. select columnnameofBLOB from tablename where columnnamelookupvalue = '<<F1>>' ,select columnnameofvalidation, columnnameofBLOB from tablename where columnnameofvalidation = '<<F1>>')");
                    break;
                default:
                    _logger.LogWarning("KFI ODBC Form: Error in SetupConnectorSettings - Invalid Connector Option");
                    break;
            }

            // Both conditions are required. For example, EnableOutputParameter true with
            // BuildListOnce selected still disables the row.
            OdbcParameter_FlowLayoutPanel.Enabled = _formOptions.EnableOutputParameter && sqlStatementIsMapped;

            // The fallback box appears only in placeholder mode, and only when the caller allows
            // fallback search.
            Fallback_TextBox.Visible = _formOptions.AllowFallbackSearch && (connector_option == OdbcLookupTypes.PlaceholderDatasourceLookupWithFallback);

            FieldValue_FlowLayoutPanel.Visible = _formOptions.EnableFieldValueOverride && fieldValueIsMapped;

            // User search is checked through Configure Search instead, so Test is turned off for
            // it.
            Test_Button.Enabled = (connector_option != OdbcLookupTypes.UserSearch);

            // For example, placeholder mode with fallback allowed and a fallback value of "  "
            // trims to empty, which leaves the button disabled.
            ConfigureSearch_Button.Enabled =
                (connector_option == OdbcLookupTypes.UserSearch)
                || (connector_option == OdbcLookupTypes.PlaceholderDatasourceLookupWithFallback && _formOptions.AllowFallbackSearch && !string.IsNullOrEmpty(Fallback_TextBox.Text.Trim()));

            UpdateImageRetrievalOptions();
        }

        private void UpdateImageRetrievalOptions()
        {
            // The BLOB and URL buttons sit in their own panel, so they form a separate radio group
            // from the lookup types.
            ImageRetrievalOptions_FlowLayoutPanel.Enabled = ReturnImageByPlaceHolder_RadioButton.Checked;
            Blob_RadioButton.Enabled = DataSourceSupportsBlobs();

            // A CSV connector cannot return BLOBs, so a stored BLOB choice is switched to URL/UNC
            // while image mode is selected.
            if (ReturnImageByPlaceHolder_RadioButton.Checked && Blob_RadioButton.Checked && !DataSourceSupportsBlobs())
            {
                Blob_RadioButton.Checked = false;
                UrlUncPath_RadioButton.Checked = true;
            }
        }

        private bool DataSourceSupportsBlobs()
        {
            // Case-insensitive. Any connector id other than CsvLookups, including null, counts as
            // supporting BLOBs.
            return !string.Equals("CsvLookups", _connectionSettingsPresenter.SelectedConnectorId, StringComparison.InvariantCultureIgnoreCase);
        }

        private void Fallback_TextBox_TextChanged(object sender, EventArgs e)
        {
            // Applies the fallback half of the SetupConnectorSettings rule as the user types;
            // while the box is hidden the button stays off.
            ConfigureSearch_Button.Enabled = Fallback_TextBox.Visible && _formOptions.AllowFallbackSearch && !string.IsNullOrEmpty(Fallback_TextBox.Text.Trim());
        }

        private void UseOutputParameter_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
                UpdateOutputParameterOptions();
        }

        /// <summary>
        /// Raised by the WPF presenter when the user picks another connector.
        /// </summary>
        private void OnSelectedConnectorIdChanged(object sender, EventArgs e)
        {
            UpdateConnectionOptions();
            UpdateImageRetrievalOptions();
        }

        private void UpdateConnectionOptions()
        {
            // The lookups editor applies only to the CSV lookups connector.
            EditLookups_Button.Enabled =
                String.Equals(
                    _connectionSettingsPresenter.SelectedConnectorId,
                    "CsvLookups",
                    StringComparison.InvariantCultureIgnoreCase);
        }

        private void UpdateOutputParameterOptions()
        {
            // Enables the four parameter inputs individually; the whole row can still be disabled
            // by SetupConnectorSettings.
            bool optionEnabled = UseOutputParameter_CheckBox.Checked;

            OutputParameterName_Label.Enabled = optionEnabled;
            OutputParameterName_TextBox.Enabled = optionEnabled;
            OutputParameterType_ComboBox.Enabled = optionEnabled;
            OutputParameterSize_NumericUpDown.Enabled = optionEnabled;
        }

        private void SQLStatement_TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+A selects all the SQL text; setting Handled stops the key being processed
            // further.
            if ((e.Control == true) && (e.KeyCode == Keys.A))
            {
                SQLStatement_TextBox.SelectAll();
                e.Handled = true;
            }
        }

        private void SetSqlResultsText(string text)
        {
            SQLResults_TextBox.Text = text;
            // The text is repeated as a tooltip so long messages can be read in full.
            Form_ToolTips.SetToolTip(SQLResults_TextBox, text);
        }

        private void SetSqlResultsTextWarning(string text)
        {
            // Warnings are logged as well as shown.
            _logger.LogWarning(text);
            SetSqlResultsText(text);
        }

        private void SetSqlResultsTextInformation(string text)
        {
            _logger.LogInformation(text);
            SetSqlResultsText(text);
        }

        #endregion

        IntegrationContext IDataSourceQueryEditorPresenter.CreateIntegrationContext()
        {
            // Gives the connection editor what it needs to run integrations against this window:
            // the app context, a window reference, progress reporting and the placeholder
            // replacer.
            return new IntegrationContext(
                _appContext,
                new WrappedWindowReference(this),
                new WinFormsItemProgressFactory(
                    WinFormsProgressManager.Instance,
                    this,
                    _logger),
                _placeholderReplacer,
                false);
        }

        private void Results_DataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Cell values the grid cannot display are logged with their position instead of
            // raising the grid's default error.
            _logger.LogWarning($"{nameof(Results_DataGridView)}[RowIndex={e.RowIndex},ColumIndex={e.ColumnIndex}]: Suppressing data error. Context='{e.Context}'");
            // Together these stop the exception being thrown and cancel the failed cell operation.
            e.ThrowException = false;
            e.Cancel = true;
        }
    }
}
