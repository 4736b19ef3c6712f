/*
 * Edits a query configuration made of a data-source connection and an SQL statement. ShowDialog
 * stores its inputs, and LoadSettings fills the hosted WPF connection editor's presenter and the
 * SQL text box. OK and Test both go through SaveSettings, which writes the presenter's saved
 * settings and the converted SQL into the caller's DbQueryConfig object itself. A successful Test
 * therefore changes that object even if the dialog is then closed with Cancel. Test then resolves
 * placeholders, runs the query through the connector services and binds the returned table to the
 * grid.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Core.Common;
using PriraTor.Core.Data;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Kfis.Odbc;
using PriraTor.Data;
using PriraTor.Data.CsvDb;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.Wpf.DataSourceConnectionEditor;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using static PriraTor.Core.Placeholders.PlaceholderConverterFactory;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class DbQueryConfig_Form: FenveTia, IDataSourceQueryEditorPresenter
    {
        /// <summary>
        /// Used only to build the long- and short-format placeholder converters when loading and
        /// saving the SQL text.
        /// </summary>
        private Configuration.Models.KfiConfiguration? _currentKfi;
        /// <summary>
        /// Holds the caller's object, not a copy; SaveSettings assigns its DataSource and Query
        /// directly.
        /// </summary>
        private DbQueryConfig? _queryConfig;
        private PlaceholderReplacer? _placeholderReplacer;
        /// <summary>
        /// Taken from the app context in ShowDialog and loaded again each time Edit Lookups is
        /// clicked.
        /// </summary>
        private CsvDatabase? _lookupsCache;
        /// <summary>
        /// Created in LoadSettings; the later methods that use it with ! assume LoadSettings has
        /// already run.
        /// </summary>
        private DataSourceConnectionEditorPresenter? _connectionSettingsPresenter;
        /// <summary>
        /// True while LoadSettings runs, so ConnectorId changes made while the view model is set up
        /// do not trigger the handler; LoadSettings calls UpdateConnectionOptions once itself
        /// instead.
        /// </summary>
        private bool _isLoading;

        public DbQueryConfig_Form(PriraTor.Core.Common.AppContext app_context, ILogger logger)
            : base(app_context, logger)
        {
            InitializeComponent();
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            // DialogResult is set only when saving succeeds, so a failed save leaves the dialog
            // open for correction.
            if (SaveSettings())
            {
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        private void EditLookups_Button_Click(object sender, EventArgs e)
        {
            _logger.LogInformation("Fetching Cached Lookups");
            this.SetWaitCursor();

            try
            {
                // A null cache and a failed Load both go to the error branch, so the editor opens
                // only on a loaded cache.
                if (_lookupsCache?.Load() ?? false)
                {
                    if (_lookupsCache.InvalidTables.Any())
                    {
                        // The invalid-tables message is started without awaiting, so the lookups
                        // editor opens straight after it.
                        _ = LookupsEditorUtil.ShowInvalidLookupsMessageAsync(_lookupsCache.InvalidTables);
                    }

                    _logger.LogInformation("Showing Lookups Form");
                    // Both using declarations end with this block, so the overlay stays until the
                    // editor returns.
                    using var overlay = new Windows.Native.TransparentWindowEffect(Handle);
                    using var editor = new Lookup_Form(_appContext, _logger);
                    editor.ShowLookupsEditor(_owner);
                }
                else
                {
                    LoggingNotification.LogErrorAndShowUser(
                        "Unable to refresh Lookups cache. Lookups Editor could not be opened.",
                        string.Empty);
                }
            }
            finally
            {
                this.SetDefaultCursor();
            }
        }

        private void Print_Button_Click(object sender, EventArgs e)
        {
            FormPrinter.PrintForm(this, _logger);
        }

        private async void Test_Button_Click(object sender, EventArgs e)
        {
            // This is an async void event handler; TestSettings catches its own exceptions, so
            // none escape to the message loop.
            await TestSettings(CancellationToken.None);
        }

        internal bool ShowDialog(
            System.Windows.Forms.IWin32Window owner,
            Configuration.Models.KfiConfiguration kfi,
            DbQueryConfig query_config,
            string form_title,
            PlaceholderReplacer placeholder_replacer)
        {
            // These fields must be set before ShowOIDialog runs LoadSettings, which reads all of
            // them.
            _currentKfi = kfi;
            _queryConfig = query_config;
            _placeholderReplacer = placeholder_replacer;
            _lookupsCache = _appContext.Lookups;
            Text = form_title;

            // Returns true only for DialogResult.OK, which only OK_Button_Click sets after a
            // successful save.
            return ShowOIDialog(owner, LoadSettings) == System.Windows.Forms.DialogResult.OK;
        }

        private bool LoadSettings()
        {
            _isLoading = true;
            this.SetWaitCursor();

            try
            {
                // The connection editor works on this separate view model; _queryConfig.DataSource
                // is replaced only when SaveSettings succeeds.
                var viewModel = new DataSourceConnectionEditorSettings
                {
                    ConnectorId = _queryConfig!.DataSource.ConnectorId,
                    ConnectionProfileReference = _queryConfig.DataSource.ConnectionProfileReference?.DeepClone(),
                    ConnectorActionId = _queryConfig.DataSource.ConnectorActionId,
                    ConnectionSettings = _queryConfig.DataSource.ConnectionSettings?.Clone(),
                    ActionSettings = _queryConfig.DataSource.ActionSettings?.Clone()
                };

                _connectionSettingsPresenter = new DataSourceConnectionEditorPresenter(_appContext, _appContext, _appContext.Integrations, this, viewModel, _logger);
                _connectionSettingsPresenter.ViewModel.PropertyChanged += OnConnectionSettingsPropertyChanged;

                DataSourceConnectionEditor_View.DataContext = _connectionSettingsPresenter;

                // The stored query is in short placeholder format and is shown in long format;
                // SaveSettings converts it back.
                SQLStatement_TextBox.Text = CreateLongFormatConverter(_currentKfi!, _logger).Convert(_queryConfig.Query);

                UpdateConnectionOptions();
            }
            catch (Exception ex)
            {
                // On any exception the form reports failure; the finally block still restores the
                // cursor and clears _isLoading.
                _logger.LogError("{ex}", ex);
                return false;
            }
            finally
            {
                this.SetDefaultCursor();
                _isLoading = false;
            }

            return true;
        }

        private void OnConnectionSettingsPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // The property is matched by its name string, so renaming ConnectorId on the view
            // model would silently stop the button update.
            if (!_isLoading && e.PropertyName == "ConnectorId")
            {
                UpdateConnectionOptions();
            }
        }

        private bool SaveSettings()
        {
            this.SetWaitCursor();

            try
            {
                (bool succeeded, var viewModel) = _connectionSettingsPresenter!.Save();
                // If the presenter rejects the settings, _queryConfig is left untouched and the
                // caller sees false.
                if (!succeeded)
                {
                    return false;
                }

                // The whole DataSource object is replaced, not updated field by field.
                _queryConfig!.DataSource = new Configuration.Models.DataSourceConnectionSettings
                {
                    ConnectorId = viewModel.ConnectorId,
                    ConnectionProfileReference = viewModel.ConnectionProfileReference,
                    ConnectorActionId = viewModel.ConnectorActionId,
                    ConnectionSettings = viewModel.ConnectionSettings,
                    ActionSettings = viewModel.ActionSettings
                };

                _queryConfig.Query = CreateShortFormatConverter(_currentKfi!, _logger).Convert(SQLStatement_TextBox.Text);

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
            finally
            {
                this.SetDefaultCursor();
            }
        }

        private async Task TestSettings(CancellationToken cancellation_token)
        {
            try
            {
                // Saving comes first, so a test always writes the current edits into the caller's
                // configuration.
                if (!SaveSettings())
                {
                    return;
                }

                // Placeholders are resolved from the long-format box text with single quotes
                // escaped; the stored short form is not used here.
                var placeholderString = _placeholderReplacer!.Replace(SQLStatement_TextBox.Text, PlaceholderEscapes.SingleQuotes);

                ClearSqlResultsText();

                if (string.IsNullOrWhiteSpace(placeholderString))
                {
                    LoggingNotification.LogWarningAndShowUser(
                        "Please specify a SQL statement. Then try again.",
                        ApplicationInstance.ApplicationInfo.ApplicationName);
                    return;
                }

                // Any "<<" left after replacement counts as an unresolved placeholder, and the
                // query is not run.
                if (placeholderString.Contains("<<"))
                {
                    LoggingNotification.LogWarningAndShowUser(
                        $"Unable to test with a placeholder value in the SQL statement.\nTemporarily replace it with a real value and test, \nthen if that works put your placeholder back into the SQL statement.\n\n{placeholderString}",
                        ApplicationInstance.ApplicationInfo.ApplicationName);
                    return;
                }

                var lookupParameters = new DataSourceLookupParameters
                {
                    DataSource = _queryConfig!.DataSource,
                    SqlQuery = placeholderString
                };

                var connectorContext = WinFormsConnectorUIContextFactory.Create(this, _logger);

                // ConfigureAwait(true) resumes on the UI thread, which the grid and text box
                // updates below require.
                DbQueryResult dbQueryResult = await KfiOdbc.ExecuteLookupAsync(
                    _appContext.ConnectorServices.CreateDataSourceLookupHandlerFactory(_placeholderReplacer, connectorContext),
                    lookupParameters,
                    cancellation_token,
                    _logger).ConfigureAwait(true);

                // A failed query does not return here; the grid is still bound and the row check
                // still runs after the warning.
                if (!dbQueryResult.Succeeded)
                {
                    SetSqlResultsTextWaning($"Query Failed: {dbQueryResult.ErrorMessage}");
                }

                Results_DataGridView.DataSource = dbQueryResult.DataTable;
                Results_DataGridView.AutoResizeColumns(System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells);

                // With zero rows the method returns before "Query Succeeded." is shown, so a
                // failure warning set above stays visible.
                if (Results_DataGridView.RowCount == 0)
                {
                    System.Windows.Forms.MessageBox.Show("Your SQL Query failed to return any rows.");
                    _logger.LogWarning("SQL Query did not return any results");
                    return;
                }

                SetSqlResultsTextInformation("Query Succeeded.");
            }
            catch (Exception ex)
            {
                LoggingNotification.LogErrorAndShowUser($"An error occurred during testing:\n{ex.Message}", "An Error Occurred");
            }
        }

        private void UpdateConnectionOptions()
        {
            // Edit Lookups is enabled only for the CsvLookups connector, in any letter case.
            EditLookups_Button.Enabled = string.Equals(
                _connectionSettingsPresenter!.ViewModel.ConnectorId,
                "CsvLookups",
                StringComparison.InvariantCultureIgnoreCase);
        }

        private void SQLStatement_TextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Ctrl+A selects all text in the multiline box, and Handled stops the default key
            // handling.
            if (e.Control && e.KeyCode == System.Windows.Forms.Keys.A)
            {
                SQLStatement_TextBox.SelectAll();
                e.Handled = true;
            }
        }

        private void SetSqlResultsTextInformation(string text)
        {
            _logger.LogInformation(text);
            SetSqlResultsText(text);
        }

        private void SetSqlResultsTextWaning(string text)
        {
            _logger.LogWarning(text);
            SetSqlResultsText(text);
        }

        private void SetSqlResultsText(string text)
        {
            SQLResults_TextBox.Text = text;
            // The tooltip repeats the text so that long messages can be read in full from the
            // single-line box.
            Form_ToolTips.SetToolTip(SQLResults_TextBox, text);
        }

        private void ClearSqlResultsText()
        {
            SQLResults_TextBox.Text = string.Empty;
            Form_ToolTips.SetToolTip(SQLResults_TextBox, string.Empty);
        }

        public IntegrationContext CreateIntegrationContext()
        {
            // Used by the connection editor presenter, which receives this form as its query
            // editor presenter; the handshake is not skipped.
            return new IntegrationContext(_appContext, new WrappedWindowReference(this), new WinFormsItemProgressFactory(WinFormsProgressManager.Instance, this, _logger), _placeholderReplacer, skipHandshake: false);
        }

        /// <summary>
        /// DataSource has no initializer and is expected to be set by the caller before
        /// LoadSettings reads it; Query defaults to an empty string.
        /// </summary>
        internal class DbQueryConfig
        {
            public Configuration.Models.DataSourceConnectionSettings DataSource { get; set; }

            public string Query { get; set; } = string.Empty;
        }
    }
}
