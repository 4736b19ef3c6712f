/*
 * Imports documents from a content repository by running a metadata query, and gives users a
 * dialog editor for configuring that import. ImportDocumentsAsync reads the query, page size,
 * search variables and record-update options from the action settings, resolves placeholders in
 * the variables, and hands everything to DocumentImporter along with a service client built from
 * the connection settings. SettingDefinitions registers the settings and subscribes three
 * handlers: two of them enable the check-out comments field only while check-out is checked, and
 * the browse handler opens the editor and writes its results back. Search variables and update
 * fields are stored as JSON arrays inside text settings and are deserialized each time they are
 * used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.QuabeVex.ContentManager.Import;
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using PriraTor.Connectors.QuabeVex.ContentManager.UI.Wpf.Presenters;
using PriraTor.Connectors.QuabeVex.ContentManager.UI.Wpf.Views;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Shared.Core.Json;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Client.Actions;

/// <summary>
/// One provider serves both the job and the routing import interfaces, and its only field is the
/// connector, so every call works from the settings passed to it.
/// </summary>
internal class ImportDocumentsProvider : IJobImportDocuments, IRoutingImportDocuments
{
    /// <summary>
    /// These ids are the keys for reading and writing settings and also the case labels in the
    /// browse switch, so each value must stay unique. Note that the on-success update fields are
    /// stored under "UpdateRecordFields".
    /// </summary>
    private const string SEARCH_FORM_POSITION = "SearchFormPosition";
    private const string QUERY = "Query";
    private const string PAGE_SIZE = "PageSize";
    private const string SEARCH_VARIABLES = "SearchVariables";
    private const string RETURN_RECORD_FIELDS = "ReturnRecordFields";
    private const string UPDATE_RECORD_FIELDS_ON_SUCCESS = "UpdateRecordFields";
    private const string UPDATE_RECORD_FIELDS_ON_ERROR = "UpdateRecordFieldsOnError";
    private const string CHECKOUT = "Checkout";
    private const string CHECKOUT_COMMENTS = "CheckoutComments";
    private const string DOWNLOAD_ALL_REVISIONS = "DownloadAllRevisions";

    private readonly Connector _connector;

    public ImportDocumentsProvider(Connector connector)
    {
        // A null connector fails here at construction, because every import and every browse needs
        // it to create a service client.
        _connector = connector ?? throw new ArgumentNullException(nameof(connector));
    }

    public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context, ISettings connection_settings, ISettings import_documents_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, CancellationToken cancellation_token = new CancellationToken())
    {
        try
        {
            // The client stays open until the awaited import has finished and is disposed when the
            // method exits.
            using var client = _connector.CreateServiceClient(context, connection_settings);

            var query = import_documents_settings[QUERY].Value;
            var pageSize = import_documents_settings[PAGE_SIZE].ValueAsInt32(50);

            // An empty query returns an error before the importer is called, and the message goes
            // to both the logger and the user log.
            if (string.IsNullOrEmpty(query))
            {
                context.Logger.LogWarning("A valid query is required to search for documents to import");
                context.LogUserErrorMessage("A valid query is required to search for documents to import");
                return ImportedDocumentsResult.Error("A valid query is required to search for documents to import");
            }

            // A missing value becomes an empty string before deserialization, and a null result
            // becomes an empty list; any exception thrown while parsing is caught below and
            // returned as an error result.
            var searchVariablesJson = import_documents_settings[SEARCH_VARIABLES].Value ?? string.Empty;
            var searchVariables = JsonSerializer.Deserialize<SearchVariable[]>(searchVariablesJson)?.ToList() ?? new List<SearchVariable>();
            // The raw values are captured before placeholders are replaced. Later they are
            // restored by index, which works only while the list keeps its order and count.
            var searchVariableOriginalValues = searchVariables.Select(item => item.Value).ToList();

            var updateFieldsOnSuccessJson = import_documents_settings[UPDATE_RECORD_FIELDS_ON_SUCCESS].Value ?? string.Empty;
            var updateFieldsOnErrorJson = import_documents_settings[UPDATE_RECORD_FIELDS_ON_ERROR].Value ?? string.Empty;

            // ReturnFields stays null when the setting is unset. Entries are split on commas and
            // empty entries are dropped, but they are not trimmed, so "a,,b " gives "a" and "b ".
            var options = new RecordImportOptions
            {
                ReturnFields = import_documents_settings[RETURN_RECORD_FIELDS].Value?.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).ToList(),
                UpdateFieldsOnSuccess = JsonSerializer.Deserialize<UpdateField[]>(updateFieldsOnSuccessJson)?.ToList() ?? new List<UpdateField>(),
                UpdateFieldsOnError = JsonSerializer.Deserialize<UpdateField[]>(updateFieldsOnErrorJson)?.ToList() ?? new List<UpdateField>(),
                Checkout = import_documents_settings[CHECKOUT].Checked,
                CheckoutComments = import_documents_settings[CHECKOUT_COMMENTS].Value,
                DownloadAllRevisions = import_documents_settings[DOWNLOAD_ALL_REVISIONS].Checked
            };

            // Resolve each search variable's value (including any placeholders) before the site is searched
            searchVariables.ForEach(search_variable => search_variable.Value = context.ReplacePlaceholders(search_variable.Value ?? string.Empty));

            // Variables are saved back only when the importer reports Success and at least one
            // variable is flagged SaveOnCompletion.
            if ((await DocumentImporter.ImportDocumentsAsync(context, client, target_folder, query, 1, pageSize, searchVariables, options, cancellation_token).ConfigureAwait(false)) == ActionResult.Success
                && searchVariables.Any(i => i.SaveOnCompletion))
            {
                // Unflagged variables revert to their captured values. If original A resolved to
                // B, a flagged variable is saved as B and an unflagged one as A.
                for (var index = 0; index < searchVariables.Count; index++)
                {
                    if (!searchVariables[index].SaveOnCompletion)
                    {
                        searchVariables[index].Value = searchVariableOriginalValues[index];
                    }
                }

                context.Logger.LogInformation("Saving changes to search variables");
                // Writes the JSON into the settings object that was passed in, so any later read
                // of this setting sees the resolved values only for flagged variables.
                import_documents_settings[SEARCH_VARIABLES].Value = JsonSerializer.Serialize(searchVariables.ToArray());
            }

            // Any importer result that does not throw ends here as Accept; the importer's result
            // only decides whether the variables are saved.
            return ImportedDocumentsResult.Accept();
        }
        catch (Exception exception)
        {
            // The logger gets the full exception, while the user sees only its message.
            context.Logger.LogWarning(exception, exception.ToString());
            context.LogUserErrorMessage(exception.Message);
            return ImportedDocumentsResult.Error(exception.Message);
        }
    }

    /// <summary>
    /// Always returns true. Each call adds one more subscription to each of the three events on the
    /// settings object.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings import_documents_settings)
    {
        import_documents_settings.AddBrowseSetting(QUERY, QUERY, "Enter the metadata query to use for finding records to be imported (i.e. OCRStatus:Requested)");
        // The default "50" matches the fallback passed to ValueAsInt32 wherever the page size is
        // read.
        import_documents_settings.AddTextSetting(PAGE_SIZE, "Page Size", "Page size for results returned by record search", ConnectorTextBoxValidations.Default | ConnectorTextBoxValidations.Integer, "50");

        import_documents_settings.AddBrowseSetting(SEARCH_VARIABLES, "Search Variables", "Use the browse button to configure variables for use in the text or metadata query");

        import_documents_settings.AddTextSetting(RETURN_RECORD_FIELDS, "Return Fields", "Comma separated list of fields to also fetch and insert into the generated XML index file.");
        import_documents_settings.AddBrowseSetting(UPDATE_RECORD_FIELDS_ON_SUCCESS, "Update Fields on Success", "Update one or more record fields as they are downloaded.");
        import_documents_settings.AddBrowseSetting(UPDATE_RECORD_FIELDS_ON_ERROR, "Update Fields on Error", "Update one or more record fields on documents that fail to download.");
        import_documents_settings.AddCheckBoxSetting(CHECKOUT, "Check-out", "Check out records as they are downloaded.", "true", "false", true);
        import_documents_settings.AddTextSetting(CHECKOUT_COMMENTS, "Check-out Comments");
        import_documents_settings.AddCheckBoxSetting(DOWNLOAD_ALL_REVISIONS, "Download all revisions", "Download all revisions of matched documents, otherwise downloads the current revision only", "true", "false", false);


        // These handlers give the settings UI its behaviour: enabling and disabling the comments
        // field and opening the editor when a browse button is pressed.
        import_documents_settings.InitialisedForEdit += OnSettingsInitialise;
        import_documents_settings.SettingChanging += OnSettingChanging;
        import_documents_settings.SettingBrowsing += OnSettingBrowsing;

        return true;
    }


    /// <summary>
    /// Check-out comments are editable only while check-out is checked. OnSettingsInitialise
    /// applies the same rule when editing starts.
    /// </summary>
    private void OnSettingChanging(object sender, SettingChangingEventArgs e)
    {
        e.ActionSettings[CHECKOUT_COMMENTS].Enabled = e.ActionSettings[CHECKOUT].Checked;
    }

    private void OnSettingsInitialise(object sender, SettingsInitialisedEventArgs e)
    {
        e.ActionSettings[CHECKOUT_COMMENTS].Enabled = e.ActionSettings[CHECKOUT].Checked;
    }

    private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
    {
        // The presenter uses this client while the dialog is open, and it is disposed when the
        // handler returns.
        using var client = _connector.CreateServiceClient(e.Context, e.ConnectionSettings);

        // The editor starts from the current query and page size. The lists start empty, so a
        // setting that cannot be parsed leaves an empty list in the editor instead of stopping the
        // dialog from opening.
        var settings = new BulkImportSettings
        {
            PageSize = e.ActionSettings[PAGE_SIZE].ValueAsInt32(50),
            Query = e.ActionSettings[QUERY].Value ?? string.Empty,
            SearchVariables = new List<SearchVariable>(),
            UpdateFieldsOnSuccess = new List<UpdateField>(),
            UpdateFieldsOnError = new List<UpdateField>()
        };

        // Each kind of setting is parsed in its own try block, so a bad search-variables value
        // still lets the update fields load. If the user then confirms, the unreadable value is
        // replaced by the editor's list.
        try
        {
            var searchVariablesJson = e.ActionSettings[SEARCH_VARIABLES].Value ?? string.Empty;
            settings.SearchVariables = JsonSerializer.Deserialize<SearchVariable[]>(searchVariablesJson)?.ToList() ?? new List<SearchVariable>();
        }
        catch (Exception exception)
        {
            e.Context.Logger.LogWarning(exception, exception.ToString());
            e.Context.LogUserErrorMessage("Unable to deserialize search variables setting");
        }

        // If the on-success fields parse but the on-error fields throw, the on-success list stays
        // loaded.
        try
        {
            var updateFieldsOnSuccessJson = e.ActionSettings[UPDATE_RECORD_FIELDS_ON_SUCCESS].Value ?? string.Empty;
            settings.UpdateFieldsOnSuccess = JsonSerializer.Deserialize<UpdateField[]>(updateFieldsOnSuccessJson)?.ToList() ?? new List<UpdateField>();

            var updateFieldsOnErrorJson = e.ActionSettings[UPDATE_RECORD_FIELDS_ON_ERROR].Value ?? string.Empty;
            settings.UpdateFieldsOnError = JsonSerializer.Deserialize<UpdateField[]>(updateFieldsOnErrorJson)?.ToList() ?? new List<UpdateField>();
        }
        catch (Exception exception)
        {
            e.Context.Logger.LogWarning(exception, exception.ToString());
            e.Context.LogUserErrorMessage("Unable to deserialize update fields setting");
        }

        // The presenter edits this settings object directly, and the confirm branch reads the
        // results back from the same instance.
        var presenter = new BulkImportEditorPresenter(e.Context, client, settings);
        var view = new BulkImportEditorView();

        presenter.AttachView(view);
        // A null dialog result counts as cancelled.
        if (view.ShowDialog().GetValueOrDefault())
        {
            // All four values are written back, whichever browse button opened the editor.
            e.ActionSettings[QUERY].Value = settings.Query;
            e.ActionSettings[SEARCH_VARIABLES].Value = JsonSerializer.Serialize(settings.SearchVariables.ToArray());
            e.ActionSettings[UPDATE_RECORD_FIELDS_ON_SUCCESS].Value = JsonSerializer.Serialize(settings.UpdateFieldsOnSuccess.ToArray());
            e.ActionSettings[UPDATE_RECORD_FIELDS_ON_ERROR].Value = JsonSerializer.Serialize(settings.UpdateFieldsOnError.ToArray());

            // NewValue is set only for the setting whose browse button was pressed; the other
            // three were already written directly. An id with no matching case leaves NewValue
            // untouched.
            switch (e.CurrentSetting.Id)
            {
                case QUERY:
                    e.NewValue = e.ActionSettings[QUERY].Value;
                    break;
                case SEARCH_VARIABLES:
                    e.NewValue = e.ActionSettings[SEARCH_VARIABLES].Value;
                    break;
                case UPDATE_RECORD_FIELDS_ON_SUCCESS:
                    e.NewValue = e.ActionSettings[UPDATE_RECORD_FIELDS_ON_SUCCESS].Value;
                    break;
                case UPDATE_RECORD_FIELDS_ON_ERROR:
                    e.NewValue = e.ActionSettings[UPDATE_RECORD_FIELDS_ON_ERROR].Value;
                    break;
            }

            return;
        }

        // When the dialog is dismissed, the browse is cancelled and the stored settings stay as
        // they were.
        e.Cancel = true;
    }
}
