/*
 * Runs a configured SQL query over an ODBC connection, imports the file named by each returned
 * record into the target folder, and passes an optional update statement along with each record.
 * The same four settings feed both the editor dialog, which opens when a setting is browsed, and
 * ImportDocumentsAsync. Connections come from the injected factory. Each handler opens its own
 * connection and disposes it in a finally block, so nothing is shared between calls. Records are
 * imported one at a time on one connection, in the order FindRecordsAsync returns them.
 */
using PriraTor.Connectors.Odbc.UI.Presenters;
using PriraTor.Connectors.Odbc.UI.Views;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Extensions;
using Microsoft.Extensions.Logging;
using System.Data.Odbc;

namespace PriraTor.Connectors.Odbc.Client.Actions
{
  /// <summary>
  /// One body implements both the job and the routing import interfaces, so both registrations
  /// share the same settings and import logic.
  /// </summary>
  internal class BulkImportDocuments : IJobImportDocuments, IRoutingImportDocuments
  {
    /// <summary>
    /// These setting ids are the keys into ActionSettings and import_documents_settings and the
    /// case labels in the browse handler, so renaming one changes the stored setting key.
    /// </summary>
    private const string SEARCH_QUERY = "SearchQuery";
    private const string COMMAND_TIMEOUT = "CommandTimeout";
    private const string RECORD_FILE_PATH = "RecordFilePath"; 
    private const string RECORD_UPDATE_STATEMENT = "RecordUpdateStatement";

    private readonly IOdbcConnectionFactory _connectionFactory;

    public BulkImportDocuments(IOdbcConnectionFactory connection_factory)
    {
      // A null factory is rejected here so that later OpenConnection calls cannot fail on it.
      _connectionFactory = connection_factory ?? throw new ArgumentNullException(nameof(connection_factory));
    }

    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
      setting_definitions.AddBrowseSetting(SEARCH_QUERY, "Search Query", "The SQL select statement to find records");
      setting_definitions.AddBrowseSetting(RECORD_FILE_PATH, "Record File Path", "The file path of the record to be imported. Supports record field value placeholders (i.e. {FilePath}).");
      setting_definitions.AddBrowseSetting(RECORD_UPDATE_STATEMENT, "Record Update Statement", "The SQL update statement to run after a record file is successfully imported. Use this to flag records as completed so they are not imported on next pass. Supports record field value placeholders (i.e. {FilePath})");
      // The default "100" is stored as text and read back with ValueAsInt32 wherever the timeout
      // is used.
      setting_definitions.AddTextSetting(COMMAND_TIMEOUT, "Command Timeout", "Enter the maximum time in seconds that will be allowed to complete each SQL statmenet, default is 100, 0 is unlimited.", ConnectorTextBoxValidations.Integer, "100");

      // The handler checks e.CurrentSetting.Id to decide which edited value becomes e.NewValue.
      setting_definitions.SettingBrowsing += this.OnSettingBrowsing;
      return true;
    }

    private void OnSettingBrowsing(object? sender, SettingBrowsingEventArgs e)
    {
      // The editor needs a live connection. If none opens, the handler returns without setting
      // NewValue or Cancel.
      var (connection, _) = _connectionFactory.OpenConnection(e.Context, e.ConnectionSettings);

      if (connection is null)
      {
        return;
      }

      try
      {
        // The editor works on all four values together, so each one is loaded from the current
        // action settings, not just the one being browsed.
        var settings = new BulkImportSettings
        {
          SearchQuery = e.ActionSettings[SEARCH_QUERY].Value,
          CommandTimeout = e.ActionSettings[COMMAND_TIMEOUT].ValueAsInt32(),

          RecordFilePath = e.ActionSettings[RECORD_FILE_PATH].Value,
          RecordUpdateStatement = e.ActionSettings[RECORD_UPDATE_STATEMENT].Value

        };

        var presenter = new BulkImportEditorPresenter(
          e.Context,
          connection,
          settings);

        var view = new BulkImportEditorView();
        presenter.AttachView(view);

        e.Context.Logger.LogInformation("Showing BulkImportEditor window");

        // ShowDialog returns a nullable bool, and null is treated the same as a cancelled dialog.
        if (view.ShowDialog().GetValueOrDefault())
        {
          // The browsed setting gets its value through e.NewValue, while the other two edited
          // values are written straight into ActionSettings, so one dialog can change all three.
          // CommandTimeout is not written back from the dialog.
          switch (e.CurrentSetting.Id)
          {
            case SEARCH_QUERY:
              e.NewValue = settings.SearchQuery;
              e.ActionSettings[RECORD_FILE_PATH].Value = settings.RecordFilePath;
              e.ActionSettings[RECORD_UPDATE_STATEMENT].Value = settings.RecordUpdateStatement;
              break;

            case RECORD_FILE_PATH:
              e.ActionSettings[SEARCH_QUERY].Value = settings.SearchQuery;
              e.NewValue = settings.RecordFilePath;
              e.ActionSettings[RECORD_UPDATE_STATEMENT].Value = settings.RecordUpdateStatement;
              break;

            case RECORD_UPDATE_STATEMENT:
              e.ActionSettings[SEARCH_QUERY].Value = settings.SearchQuery;
              e.ActionSettings[RECORD_FILE_PATH].Value = settings.RecordFilePath;
              e.NewValue = settings.RecordUpdateStatement;
              break;
          }
        }
        else
        {
          e.Cancel = true;
        }
      }
      catch (Exception ex)
      {
        // Editor errors are logged with the full exception and shown to the user by message only.
        // The event is neither cancelled nor given a new value.
        e.Context.Logger.LogWarning(ex, "{ex}", ex);
        e.Context.LogUserErrorMessage(ex.Message);
      }
      finally
      {
        // Runs on the OK, cancel and error paths, so the dialog's connection is closed in every
        // case.
        connection.Dispose();
      }
    }

    /// <summary>
    /// Validates settings, queries for records, imports each record in turn and logs a summary.
    /// Returns Error for missing settings or a failed connection, Cancel on cancellation, and
    /// Accept otherwise, even when every record fails, since per-record failures only appear in the
    /// logged counts.
    /// </summary>
    public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context, ISettings connection_settings,
            ISettings import_documents_settings,
            IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete,
            string target_folder, CancellationToken cancellation_token = default)
    {
      try
      {
        // Only the search query goes through ReplacePlaceholders here. The file path and update
        // statement settings are passed to ImportRecord as stored.
        var search_query = context.ReplacePlaceholders(import_documents_settings[SEARCH_QUERY].Value);
        var command_timeout = import_documents_settings[COMMAND_TIMEOUT].ValueAsInt32();
        // This value is passed to ImportRecord as its record_file_path_column_name argument.
        var record_file_path_column_name = import_documents_settings[RECORD_FILE_PATH].Value;
        var record_update_statement_format = import_documents_settings[RECORD_UPDATE_STATEMENT].Value;

        // Validation runs before a connection is opened, so a misconfigured action never touches
        // the database. The update statement is not validated and may be empty.
        if (string.IsNullOrEmpty(search_query))
        {
          context.Logger.LogWarning("A valid SQL search query is required to find files for import.");
          context.LogUserErrorMessage("A valid SQL search query is required to find files for import.");
          return ImportedDocumentsResult.Error("A valid SQL search query is required to find files for import.");
        }

        if (string.IsNullOrEmpty(record_file_path_column_name))
        {
          context.Logger.LogWarning("A valid column name is required to obtain file paths from search results.");
          context.LogUserErrorMessage("A valid column name is required to obtain file paths from search results.");
          return ImportedDocumentsResult.Error("A valid column name is required to obtain file paths from search results.");
        }

        var (connection, error_message) = _connectionFactory.OpenConnection(context, connection_settings);

        if (connection is null)
        {
          // The second tuple item becomes the error text of the result.
          return ImportedDocumentsResult.Error(error_message);
        }

        try
        {
          var records = await BulkImporter.FindRecordsAsync(context.Logger,
            connection,
            search_query,
            command_timeout,
            cancellation_token).ConfigureAwait(false);

          context.Logger.LogInformation($"{records.Count} search result(s) were found");

          List<ImportRecordResult> results = [];

          foreach (var record in records)
          {
            // Cancellation is checked before each record, so it stops the loop between records.
            // The OperationCanceledException it throws becomes a Cancel result below.
            cancellation_token.ThrowIfCancellationRequested();

            var result = BulkImporter.ImportRecord(context.Logger,
              connection,
              record,
              target_folder,
              record_file_path_column_name,
              record_update_statement_format,
              command_timeout);

            results.Add(result);
          }

          // Example: 5 records with 3 successes logs "3 were imported successfully, 2 failed".
          var successful_count = results.Count(result => result.Success);
          var failed_count = results.Count - successful_count;

          context.Logger.LogInformation($"{successful_count} were imported successfully, {failed_count} failed");
          return ImportedDocumentsResult.Accept();
        }
        finally
        {
          connection.Dispose();
        }
      }
      catch (OperationCanceledException ex)
      {
        context.Logger.LogWarning(ex, "{ex}", ex);
        return ImportedDocumentsResult.Cancel();
      }
      catch (Exception ex)
      {
        context.Logger.LogWarning(ex, "{ex}", ex);
        context.LogUserErrorMessage("Bulk import failed. Error = {message}", ex.Message);

        return ImportedDocumentsResult.Error(ex.Message);
      }
    }
  }
}
