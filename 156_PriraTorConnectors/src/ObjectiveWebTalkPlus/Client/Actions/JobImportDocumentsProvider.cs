/*
 * Runs an import job against the ECM API: it opens a session through the client factory, reads the
 * text and metadata queries, the optional catalogue-field update rules and the JSON search
 * variables from the action settings, then passes them to a BulkDocumentImporter with a
 * DocumentImportHandler that downloads into the target folder. Placeholders in search variables
 * are substituted before the search. After a run that returns Result, only variables flagged
 * SaveOnCompletion keep their substituted value when the list is written back. SettingDefinitions
 * registers the settings and wires OnBrowseSetting, which edits the queries and variables in a
 * search editor form.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Import;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Client.Extensions;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;
using System.Windows.Forms;
using PriraTor.Connectors.Shared.Core.Json;
using PriraTor.ObjectiveEcmApi;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Import.Search;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions
{
    /// <summary>
    /// Holds no per-job state besides the client factory, so each call works only from the settings
    /// passed in.
    /// </summary>
    internal class JobImportDocumentsProvider : IJobImportDocuments, IRoutingImportDocuments
    {
        /// <summary>
        /// The string values are the ids that settings are stored and looked up under, so they must
        /// stay stable even where they differ from the constant name, as with MaximumResults and
        /// UpdateCatalogueField.
        /// </summary>
        private const string TEXT_QUERY = "TextQuery";
        private const string METADATA_QUERY = "MetadataQuery";
        private const string IMPORT_DOCUMENT_LIMIT = "MaximumResults";
        private const string SEARCH_RESULT_LIMIT = "SearchResultLimit";
        private const string SEARCH_VARIABLES = "SearchVariables";
        private const string UPDATE_CATALOGUE_FIELDS_ON_SUCCESS = "UpdateCatalogueField";
        private const string UPDATE_CATALOGUE_FIELDS_ON_ERROR = "UpdateCatalogueFieldOnError";
        private const string CONSECUTIVE_ERROR_LIMIT = "ConsecutiveErrorLimit";
        private const string FAILED_DOCUMENT_IDS = "FailedDocumentIds";

        private readonly IApiClientFactory _clientFactory;

        public JobImportDocumentsProvider(IApiClientFactory client_factory)
        {
            _clientFactory = client_factory;
        }

        /// <summary>
        /// Every failure inside the try, including thrown exceptions, is turned into an Error
        /// result. Any outcome the importer returns still yields Accept; only a Result outcome
        /// triggers saving search variables.
        /// </summary>
        public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context, ISettings connection_settings, ISettings import_documents_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, CancellationToken cancellation_token = default)
        {
            try
            {
                var client_result = _clientFactory.CreateApiClient(context, connection_settings, out EcmHttpClient? api_client, out var client_error);
                // Only Cancel and Error leave early; any other result continues with api_client
                // assumed set, hence the null-forgiving uses below.
                switch (client_result)
                {
                    case ActionResult.Cancel:
                        return ImportedDocumentsResult.Cancel();
                    case ActionResult.Error:
                        context.Logger.LogWarning("Get or create session failed");
                        context.LogUserErrorMessage("Get or create session failed - " + client_error);
                        return ImportedDocumentsResult.Error(client_error);
                }

                var repository = new CatalogueRepository(api_client);
                var text_query = import_documents_settings[TEXT_QUERY].Value;
                var metadata_query = import_documents_settings[METADATA_QUERY].Value;
                // Wraps the FailedDocumentIds setting so the importer works with that list of ids
                // through this store.
                ProblemDocumentIdsSettingStore failed_document_setting_store = new ProblemDocumentIdsSettingStore(import_documents_settings[FAILED_DOCUMENT_IDS]);

                // Checked before any update rules or variables are parsed, so a job with neither
                // query fails without further work.
                if (string.IsNullOrEmpty(text_query) && string.IsNullOrEmpty(metadata_query))
                {
                    context.Logger.LogWarning("No text query or metadata query defined, at least one is required to search for documents to import");
                    context.LogUserErrorMessage("No text query or metadata query defined, at least one is required to search for documents to import");
                    return ImportedDocumentsResult.Error("No text query or metadata query defined, at least one is required to search for documents to import");
                }

                // An empty list means no catalogue fields are touched. If parsing fails, only the
                // first error is reported and the import stops before any search.
                IReadOnlyList<CatalogueFieldUpdate> catalogue_update_on_success = [];
                if (!string.IsNullOrEmpty(import_documents_settings[UPDATE_CATALOGUE_FIELDS_ON_SUCCESS].Value))
                {
                    var parser = new CatalogueFieldUpdatesParser(context.Logger);
                    var parsed_updates = parser.Parse(import_documents_settings[UPDATE_CATALOGUE_FIELDS_ON_SUCCESS].Value);
                    if (parsed_updates.IsFailed)
                    {
                        var error = parsed_updates.Errors.First();
                        context.LogUserErrorMessage(error.Message);
                        return ImportedDocumentsResult.Error(error.Message);
                    }

                    catalogue_update_on_success = parsed_updates.Value;
                }

                // Same parsing as the success rules, applied to documents whose download fails.
                IReadOnlyList<CatalogueFieldUpdate> catalogue_update_on_error = [];
                if (!string.IsNullOrEmpty(import_documents_settings[UPDATE_CATALOGUE_FIELDS_ON_ERROR].Value))
                {
                    var parser = new CatalogueFieldUpdatesParser(context.Logger);
                    var parsed_updates = parser.Parse(import_documents_settings[UPDATE_CATALOGUE_FIELDS_ON_ERROR].Value);
                    if (parsed_updates.IsFailed)
                    {
                        var error = parsed_updates.Errors.First();
                        context.LogUserErrorMessage(error.Message);
                        return ImportedDocumentsResult.Error(error.Message);
                    }
                    catalogue_update_on_error = parsed_updates.Value;
                }

                var search_variables_json = import_documents_settings[SEARCH_VARIABLES].Value;
                IReadOnlyList<SearchVariable>? search_variables;
                if(!string.IsNullOrEmpty(search_variables_json))
                {
                    // A JSON literal null deserializes to null and is turned into an empty list.
                    search_variables = JsonSerializer.Deserialize<SearchVariable[]>(search_variables_json) ?? [];
                }
                else
                {
                    search_variables = [];
                }
                // Raw values are captured index-aligned with search_variables before substitution,
                // so unflagged variables can be restored later. Example: a variable holding a
                // placeholder with SaveOnCompletion false gets its placeholder text back, while a
                // flagged one keeps the replaced value.
                var original_search_variable_values = search_variables.Select(item => item.Value).ToArray();
                foreach (var variable in search_variables)
                {
                    // A null value is treated as an empty string, so after this loop every
                    // variable has a non-null value.
                    variable.Value = context.ReplacePlaceholders(variable.Value ?? string.Empty);
                }

                var importer = new BulkDocumentImporter(context, api_client!);

                // Fallbacks 50, 200 and 0 apply when the setting gives no integer; 50 and 200
                // match the defaults in SettingDefinitions and OnBrowseSetting.
                importer.ImportDocumentLimit = import_documents_settings[IMPORT_DOCUMENT_LIMIT].ValueAsInt32(50);
                importer.SearchResultLimit = import_documents_settings[SEARCH_RESULT_LIMIT].ValueAsInt32(200);
                importer.ConsecutiveErrorLimit = import_documents_settings[CONSECUTIVE_ERROR_LIMIT].ValueAsInt32(0);

                // The handler carries the target folder and both update lists.
                var document_import_handler = new DocumentImportHandler(context.Logger, api_client!, repository, target_folder, catalogue_update_on_success, catalogue_update_on_error);
                // Saving only happens when the importer reports Result.
                if(await importer.ImportDocumentsAsync(text_query, metadata_query, failed_document_setting_store, search_variables, document_import_handler).ConfigureAwait(false) == ActionResult.Result)
                {
                    //  if any of the search variables should be saved back to remember their new value then update the job properly
                    if(search_variables.Any(i => i.SaveOnCompletion))
                    {
                        // Restores every unflagged variable to its pre-substitution value so only
                        // flagged ones persist a new value; this relies on the snapshot array
                        // having the same order and length.
                        for(int variable_index = 0; variable_index < search_variables.Count; variable_index++)
                        {
                            var variable = search_variables[variable_index];
                            if(!variable.SaveOnCompletion)
                            {
                                variable.Value = original_search_variable_values[variable_index];
                            }
                        }

                        context.Logger.LogInformation("Saving changes to search variables");
                        // Stored as a JSON array, the same shape ImportDocumentsAsync and
                        // OnBrowseSetting read back.
                        import_documents_settings[SEARCH_VARIABLES].Value = JsonSerializer.Serialize<SearchVariable[]>(search_variables.ToArray());
                    }
                }

                return ImportedDocumentsResult.Accept();
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, only its message to the user and the result.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ImportedDocumentsResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings import_documents_settings)
        {
            // Browse buttons on the text query, metadata query and search variables settings all
            // raise SettingBrowsing, handled by OnBrowseSetting.
            import_documents_settings.SettingBrowsing += OnBrowseSetting;

            import_documents_settings.AddBrowseSetting(TEXT_QUERY, "Text Query", "Enter the text query to use for finding documents to be imported (i.e. contentexception:Extraction)", ConnectorBrowseButtons.Default, ConnectorEditModes.Default, defaultValue: "");
            import_documents_settings.AddBrowseSetting(METADATA_QUERY, "Metadata Query", "Enter the metadata query to use for finding documents to be imported (i.e. \"PriraTor Backlog Status\" \"is exactly\" \"OCR Required\")", ConnectorBrowseButtons.Default, ConnectorEditModes.Default, defaultValue: "");
            import_documents_settings.AddTextSetting(IMPORT_DOCUMENT_LIMIT, "Max Results", "Enter the maximum number of documents to acquire from search results before exiting from import", ConnectorTextBoxValidations.NumericInteger, defaultValue: "50");
            import_documents_settings.AddTextSetting(SEARCH_RESULT_LIMIT, "Search Result Limit", "Limit for the number of results the search query can find", ConnectorTextBoxValidations.NumericInteger, defaultValue: "200");
            import_documents_settings.AddBrowseSetting(SEARCH_VARIABLES, "Search Variables", "Use the browse button to configure variables for use in the text or metadata query", ConnectorBrowseButtons.Default, ConnectorEditModes.Default);
            // The value is parsed by CatalogueFieldUpdatesParser in ImportDocumentsAsync; an
            // unparsable value makes the import fail.
            import_documents_settings.AddTextSetting(UPDATE_CATALOGUE_FIELDS_ON_SUCCESS, "Update Catalogue Fields on Success", "Update one or more catalogue fields on documents as they are downloaded. Use format {CatalogueId:FieldId:Value} with a pipe (|) delimiter for multiple fields. For example, \"cA12:tA43:OCR in Progress|cA12:tA42:Download Date\"");
            import_documents_settings.AddTextSetting(UPDATE_CATALOGUE_FIELDS_ON_ERROR, "Update Catalogue Fields on Error", "Update one or more catalogue fields on documents that fail to download. Use format {CatalogueId:FieldId:Value} with a pipe (|) delimiter for multiple fields. For example, \"cA12:tA43:OCR in Progress|cA12:tA42:Download Date\"");
            import_documents_settings.AddTextSetting(CONSECUTIVE_ERROR_LIMIT, "Consecutive Error Limit", "Allow up to this many consecutive document download errors before aborting the import operation, or use 0 to ignore all errors", valueType: ConnectorTextBoxValidations.NumericInteger, defaultValue: "3");
            import_documents_settings.AddTextSetting(FAILED_DOCUMENT_IDS, "Failed Document Ids", "List of documents ids that have previously failed to download. Documents in this list will be ignored in subsequent import passes.", ConnectorTextBoxValidations.NumericInteger);

            return true;
        }

        /// <summary>
        /// A working session is needed because the editor form receives the API client; without one
        /// the browse is cancelled.
        /// </summary>
        private void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
        {
            //  try to login and create a session
            var result = _clientFactory.CreateApiClient(e.Context, e.ConnectionSettings, out var api_client, out var error_message);
            if (result != ActionResult.Result)
            {
                // A Cancel result cancels silently; only Error is logged and shown to the user.
                if (result == ActionResult.Error)
                {
                    e.Context.Logger.LogWarning("Get or create session failed");
                    e.Context.LogUserErrorMessage("Get or create session failed - " + error_message);
                }
                e.Cancel = true;
                return;
            }

            using var form = new ImportSearchEditor_Form();

            ImportSearchFormSettings settings = new ImportSearchFormSettings();

            settings.TextQuery = e.ActionSettings[TEXT_QUERY].Value ?? string.Empty;
            settings.MetadataQuery = e.ActionSettings[METADATA_QUERY].Value ?? string.Empty;
            settings.Variables = new List<SearchVariable>();
            // The limits are shown in the form but are not written back when it closes.
            settings.ImportDocumentLimit = e.ActionSettings[IMPORT_DOCUMENT_LIMIT].ValueAsInt32(50);
            settings.SearchResultLimit = e.ActionSettings[SEARCH_RESULT_LIMIT].ValueAsInt32(200);

            //  load saved search variables
            try
            {
                var variable_setting = e.ActionSettings[SEARCH_VARIABLES].Value;
                if (!string.IsNullOrEmpty(variable_setting))
                {
                    // Can yield null, which the check below replaces. If this throws, the error is
                    // logged and Variables keeps the empty list set above.
                    settings.Variables = JsonSerializer.Deserialize<List<SearchVariable>>(variable_setting);
                }
                else
                {
                    settings.Variables = new List<SearchVariable>();
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("Unable to deserialize search variables setting");
            }
            if (settings.Variables == null)
            {
                settings.Variables = new List<SearchVariable>();
            }

            // On OK the queries and variables are all written back, whichever of the three
            // settings was browsed.
            if (form.ShowForm(e.Context, settings, api_client!) == DialogResult.OK)
            {
                e.ActionSettings[TEXT_QUERY].Value = settings.TextQuery;
                e.ActionSettings[METADATA_QUERY].Value = settings.MetadataQuery;
                e.ActionSettings[SEARCH_VARIABLES].Value = JsonSerializer.Serialize<SearchVariable[]>(settings.Variables.ToArray());

                // NewValue is set for the setting whose button was pressed so its field shows the
                // edited value; any other id leaves NewValue unchanged.
                switch (e.CurrentSetting.Id)
                {
                    case TEXT_QUERY:
                        e.NewValue = e.ActionSettings[TEXT_QUERY].Value;
                        break;

                    case METADATA_QUERY:
                        e.NewValue = e.ActionSettings[METADATA_QUERY].Value;
                        break;

                    case SEARCH_VARIABLES:
                        e.NewValue = e.ActionSettings[SEARCH_VARIABLES].Value;
                        break;
                }
            }
            else
            {
                // Closing the form without OK leaves all settings unchanged.
                e.Cancel = true;
            }
        }
    }
}
