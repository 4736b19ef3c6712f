/*
 * Edits a query setting made of a data source connection and a SQL statement. ShowDialog stores
 * the KFI, the caller's config object, the placeholder replacer and the lookups cache in fields,
 * then hands LoadSettings to ShowOIDialog. LoadSettings binds a connection editor presenter, built
 * from cloned settings, to the hosted WPF view and shows the query in long placeholder format. OK
 * and Test both call SaveSettings, which writes the presenter's settings and the short-format
 * query back into the caller's object, so a successful Test has already updated it. Changes to the
 * presenter's ConnectorId decide whether Edit Lookups is enabled.
 */
using System.ComponentModel;
using System.Data;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Data;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Kfis.Odbc;
using PriraTor.Core.Text.Placeholders;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.Kfis.UI;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.Wpf.DataSourceConnectionEditor;
using PriraTor.Placeholders;
using PriraTor.Windows.Native;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs;

internal partial class DbQueryConfig_Form : UI.WinForms.FenveTia, IDataSourceQueryEditorPresenter
{
    /// <summary>
    /// Passed to the placeholder converter factory when the query is converted between long and
    /// short formats.
    /// </summary>
    private KfiConfiguration _currentKfi;
    /// <summary>
    /// Caller-owned object; SaveSettings replaces its DataSource and Query in place.
    /// </summary>
    private DbQueryConfig _queryConfig;
    /// <summary>
    /// Used by Test to resolve placeholders, and handed to the lookup handler factory and to
    /// CreateIntegrationContext.
    /// </summary>
    private PlaceholderReplacer _placeholderReplacer;
    private Data.CsvDb.CsvDatabase _lookupsCache;
    /// <summary>
    /// Created in LoadSettings and null before that, so SaveSettings and UpdateConnectionOptions
    /// rely on LoadSettings having run.
    /// </summary>
    private DataSourceConnectionEditorPresenter _connectionSettingsPresenter;
    /// <summary>
    /// Blocks ConnectorId change handling while LoadSettings builds the presenter; LoadSettings
    /// sets the button state itself at the end.
    /// </summary>
    private bool _isLoading;

    public DbQueryConfig_Form(
        Core.Common.AppContext app_context,
        ILogger logger) : base(app_context, logger)
    {
        InitializeComponent();
    }

    private void OK_Button_Click(
        object sender,
        EventArgs e)
    {
        // DialogResult is set only when saving succeeds, so a failed save leaves the dialog open
        // for correction.
        if (SaveSettings())
        {
            DialogResult = DialogResult.OK;
        }
    }

    private void EditLookups_Button_Click(
        object sender,
        EventArgs e)
    {
        _logger.LogInformation("Fetching Cached Lookups");

        FormUtil.SetWaitCursor(this);

        try
        {
            // A null cache and a failed Load both yield a non-true result and take the error
            // branch.
            if (_lookupsCache?.Load() == true)
            {
                // Invalid tables are reported, but the editor still opens with the rest.
                if (_lookupsCache.InvalidTables.Any())
                {
                    LookupsEditorUtil.ShowInvalidLookupsMessage(_lookupsCache.InvalidTables);
                }

                _logger.LogInformation("Showing Lookups Form");

                // Both usings end with the try block, so the effect on this form stays until the
                // lookups editor returns.
                using var _ = new TransparentWindowEffect(Handle);
                using var lookups_form = new Lookup_Form(_appContext, _logger);
                lookups_form.ShowLookupsEditor(_owner);
            }
            else
            {
                LoggingNotification.LogErrorAndShowUser("Unable to refresh Lookups cache. Lookups Editor could not be opened.");
            }
        }
        finally
        {
            FormUtil.SetDefaultCursor(this);
        }
    }

    private void Print_Button_Click(
        object sender,
        EventArgs e)
    {
        FormPrinter.PrintForm(this, _logger);
    }

    private async void Test_Button_Click(
        object sender,
        EventArgs e)
    {
        // Exceptions inside TestSettings are caught there, which matters because an async void
        // handler cannot pass them to a caller; the run cannot be cancelled.
        await TestSettings(CancellationToken.None).ConfigureAwait(true);
    }

    internal bool ShowDialog(
        IWin32Window owner,
        KfiConfiguration kfi,
        DbQueryConfig query_config,
        string form_title,
        PlaceholderReplacer placeholder_replacer)
    {
        _currentKfi = kfi;
        _queryConfig = query_config;
        _placeholderReplacer = placeholder_replacer;
        _lookupsCache = _appContext.Lookups;

        Text = form_title;
        // The dialog reports true only when it closes with DialogResult.OK, which OK_Button_Click
        // sets after a successful save.
        return ShowOIDialog(owner, LoadSettings) == DialogResult.OK;
    }

    private bool LoadSettings()
    {
        _isLoading = true;
        FormUtil.SetWaitCursor(this);

        try
        {
            // Cloned so that edits in the editor stay apart from _queryConfig until SaveSettings
            // copies them back.
            var settings = new DataSourceConnectionEditorSettings
            {
                ConnectorId = _queryConfig.DataSource.ConnectorId,
                ConnectionProfileReference = _queryConfig.DataSource.ConnectionProfileReference?.DeepClone(),
                ConnectorActionId = _queryConfig.DataSource.ConnectorActionId,
                ConnectionSettings = _queryConfig.DataSource.ConnectionSettings?.Clone(),
                ActionSettings = _queryConfig.DataSource.ActionSettings?.Clone()
            };

            _connectionSettingsPresenter = new DataSourceConnectionEditorPresenter(
                _appContext,
                _appContext,
                _appContext.Integrations,
                this,
                settings,
                _logger);

            _connectionSettingsPresenter.ViewModel.PropertyChanged += OnConnectionSettingsPropertyChanged;

            DataSourceConnectionEditor_View.DataContext = _connectionSettingsPresenter;

            // The stored query uses short-format placeholders; SaveSettings converts the edited
            // text back with the short-format converter.
            SQLStatement_TextBox.Text = PlaceholderConverterFactory
                .CreateLongFormatConverter(_currentKfi, _logger)
                .Convert(_queryConfig.Query);

            // Needed here because _isLoading suppresses the change handler during loading.
            UpdateConnectionOptions();

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }
        finally
        {
            FormUtil.SetDefaultCursor(this);
            _isLoading = false;
        }
    }

    private void OnConnectionSettingsPropertyChanged(
        object sender,
        PropertyChangedEventArgs e)
    {
        // Only a connector change can alter the Edit Lookups state; other properties are ignored.
        if (_isLoading || e.PropertyName != "ConnectorId")
        {
            return;
        }

        UpdateConnectionOptions();
    }

    private bool SaveSettings()
    {
        FormUtil.SetWaitCursor(this);

        try
        {
            (bool succeeded, DataSourceConnectionEditorSettings settings) = _connectionSettingsPresenter.Save();

            if (!succeeded)
            {
                return false;
            }

            // A new settings object replaces the old one rather than editing it field by field.
            _queryConfig.DataSource = new DataSourceConnectionSettings()
            {
                ConnectorId = settings.ConnectorId,
                ConnectionProfileReference = settings.ConnectionProfileReference,
                ConnectorActionId = settings.ConnectorActionId,
                ConnectionSettings = settings.ConnectionSettings,
                ActionSettings = settings.ActionSettings
            };

            _queryConfig.Query = PlaceholderConverterFactory
                .CreateShortFormatConverter(_currentKfi, _logger)
                .Convert(SQLStatement_TextBox.Text);

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }
        finally
        {
            FormUtil.SetDefaultCursor(this);
        }
    }

    private async Task TestSettings(CancellationToken cancellation_token)
    {
        try
        {
            // Saving first means the test runs against exactly what the config now holds; a failed
            // save stops the test.
            if (!SaveSettings())
            {
                return;
            }

            // Runs on the displayed long-format text, escaping single quotes in the inserted
            // values.
            string sql_query = _placeholderReplacer.Replace(SQLStatement_TextBox.Text, PlaceholderEscapes.SingleQuotes);

            ClearSqlResultsText();

            if (string.IsNullOrWhiteSpace(sql_query))
            {
                LoggingNotification.LogWarningAndShowUser("Please specify a SQL statement. Then try again.",
                    ApplicationInstance.ApplicationInfo.ApplicationName);

                return;
            }

            // Text that still contains "<<" after replacement is treated as holding an unresolved
            // placeholder and is not run.
            if (sql_query.Contains("<<"))
            {
                LoggingNotification.LogWarningAndShowUser("Unable to test with a placeholder value in the SQL statement.\n" +
                                                          "Temporarily replace it with a real value and test, \n" +
                                                          "then if that works put your placeholder back into the SQL statement.\n\n" + sql_query,
                    ApplicationInstance.ApplicationInfo.ApplicationName);

                return;
            }

            var lookup_params = new DataSourceLookupParameters()
            {
                DataSource = _queryConfig.DataSource,
                SqlQuery = sql_query
            };

            ConnectorUIContext ui_context = WinFormsConnectorUIContextFactory.Create(this, _logger);

            // ConfigureAwait(true) resumes the code after this await on the UI thread, where the
            // grid and status text are set.
            var response = await KfiOdbc.ExecuteLookupAsync(
                _appContext.ConnectorServices.CreateDataSourceLookupHandlerFactory(_placeholderReplacer, ui_context),
                lookup_params,
                cancellation_token,
                _logger
            ).ConfigureAwait(true);

            if (!response.Succeeded)
            {
                // The grid is still bound below; for example a failure with an empty or null table
                // leaves RowCount 0, so the message box shows and the method returns with this
                // failure text kept.
                SetSqlResultsTextWaning("Query Failed: " + response.ErrorMessage);
            }

            Results_DataGridView.DataSource = response.DataTable;
            // AllCells sizes each column to its widest cell, header included.
            Results_DataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);

            if (Results_DataGridView.RowCount == 0)
            {
                MessageBox.Show("Your SQL Query failed to return any rows.");
                _logger.LogWarning("SQL Query did not return any results");
                return;
            }

            SetSqlResultsTextInformation("Query Succeeded.");
        }
        catch (Exception ex)
        {
            LoggingNotification.LogErrorAndShowUser("An error occurred during testing:\n" + ex.Message, "An Error Occurred");
        }
    }

    private void UpdateConnectionOptions()
    {
        // Case-insensitive, so a ConnectorId of "csvlookups" also enables the button.
        EditLookups_Button.Enabled =
            string.Equals(_connectionSettingsPresenter.ViewModel.ConnectorId, "CsvLookups", StringComparison.InvariantCultureIgnoreCase);
    }

    private void SQLStatement_TextBox_KeyDown(
        object sender,
        KeyEventArgs e)
    {
        // Only Ctrl+A is handled; setting Handled stops the default key processing after selecting
        // all text.
        if (!e.Control || e.KeyCode != Keys.A)
        {
            return;
        }

        SQLStatement_TextBox.SelectAll();
        e.Handled = true;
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
        // The tooltip repeats the text so that a long message cut off in the single-line box can
        // still be read.
        Form_ToolTips.SetToolTip(SQLResults_TextBox, text);
    }

    private void ClearSqlResultsText()
    {
        // Called before each test run so no message from an earlier run remains.
        SQLResults_TextBox.Text = string.Empty;
        Form_ToolTips.SetToolTip(SQLResults_TextBox, string.Empty);
    }

    /// <summary>
    /// Builds a context with this form as window reference and progress host, plus the same
    /// placeholder replacer used for testing.
    /// </summary>
    public Core.Integrations.IntegrationContext CreateIntegrationContext()
    {
        var window_reference = new WrappedWindowReference(this);
        var progress_factory = new WinFormsItemProgressFactory(WinFormsProgressManager.Instance, this, _logger);

        return new Core.Integrations.IntegrationContext(
            _appContext,
            window_reference,
            progress_factory,
            _placeholderReplacer);
    }
}
