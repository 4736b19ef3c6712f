/*
 * Provides a lookup field whose text is built from an advanced search against the connected
 * server. SettingDefinitions must run first: it declares the object type, metadata query, return
 * format and result limit settings and hooks the handler that lets the object type be picked from
 * a document-type tree. ShowBrowseDialogAsync then reads those settings, builds search options,
 * pages through the results and turns each hit into one display value by resolving the return
 * format's placeholders against that item. GetFieldValuesAsync returns Cancel, so values arrive
 * only through the browse dialog.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Client;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common.Placeholders;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.ObjectiveEcmApi;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions
{
    internal class LookupObjectProperties : IAsyncKfiBrowse
    {
        /// <summary>
        /// Setting ids shared by SettingDefinitions, OnSettingBrowsing and ShowBrowseDialogAsync;
        /// renaming one breaks the lookup of stored values.
        /// </summary>
        private const string OBJECT_TYPE = "ObjectType";
        private const string METADATA_QUERY = "MetadataQuery";
        private const string RETURN_FORMAT = "ReturnFormat";
        private const string SEARCH_RESULT_LIMIT = "SearchResultLimit";
        private readonly IApiClientFactory _clientFactory;

        public LookupObjectProperties(IApiClientFactory client_factory)
        {
            _clientFactory = client_factory;
        }

        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddTextSetting(OBJECT_TYPE, "Object Type",
                "Type of object to search for (e.g. document)",
                validation_rules: ConnectorTextBoxValidations.None,
                default_value: "document");
            kfi_field_settings.AddTextSetting(METADATA_QUERY, "Metadata Query",
                "Specify the search query used to find one or more items (e.g. \"object id\" \"is\" \"A406\")");
            kfi_field_settings.AddTextSetting(RETURN_FORMAT, "Return Format",
                @"Specify the return text format, including placeholders to be used to retrieve the query lookup value. eg: {TITLE}");
            // Integer-only validation and the "200" default are meant to let ValueAsInt32 read
            // this setting in ShowBrowseDialogAsync.
            kfi_field_settings.AddTextSetting(SEARCH_RESULT_LIMIT, "Search Result Limit",
                @"Limit for the number of results the search query can find", default_value: "200",
                validation_rules: ConnectorTextBoxValidations.AllowOnlyIntegers);

            // The handler is added on each call to this method, so repeated calls on the same
            // settings object attach it again.
            kfi_field_settings.SettingBrowsing += OnSettingBrowsing;
            return true;
        }

        /// <summary>
        /// Only the object type setting gets custom browsing; for every other setting the event is
        /// left untouched.
        /// </summary>
        private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                // Handle the ObjectType setting browsing
                if (e.CurrentSetting.Id == OBJECT_TYPE)
                {
                    // Create API client for document types
                    var actionResult = _clientFactory.CreateApiClient(e.Context, e.ConnectionSettings, out var apiClient, out var errorMessage);
                    // Unlike the action methods, a Cancel here shows no message and still cancels
                    // the browse.
                    if (actionResult != ActionResult.Success)
                    {
                        // Show error message
                        if (actionResult == ActionResult.Failure)
                            e.Context.LogUserErrorMessage($"ShowBrowseDialogAsync: {errorMessage}");
                        e.Cancel = true;
                        return;
                    }
                    
                    // The client is disposed once the form closes, since the picked name is kept
                    // as plain text.
                    using (apiClient)
                    {
                        // Configure the document type browse form settings
                        var formSettings = new DocTypeBrowseFormSettings
                        {
                            BrowseMode = DocumentTypeBrowseModes.DocumentTypes,
                            ExpandTopLevelNodes = true,
                            FormPosition = new()
                        };

                        // Show the document types browse form
                        var (result, documentType) = ObjectiveHelper.ShowDocumentTypesForm(
                            e.Context, 
                            apiClient, 
                            formSettings, 
                            ReturnValueTypeEnum.ObjectNameString);
                            
                        if (result == ActionResult.Success)
                        {
                            // Update the setting value with the selected document type ID
                            e.NewValue = documentType;
                        }
                        else
                        {
                            // Any non-success result from the form, including the user closing it,
                            // keeps the old setting value.
                            e.Cancel = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                // The message is passed with a named placeholder for the exception text rather
                // than as an interpolated string.
                e.Context.LogUserErrorMessage("Browse setting failed. Error = {Error}", ex.Message);
                e.Cancel = true;
            }
        }
        
        #region IAsyncKfiBrowse
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values,
            List<string> hidden_values, CancellationToken cancellation_token)
        {
            // No values are produced without the dialog, so the field stays empty until the user
            // browses.
            return Task.FromResult(ActionResult.Cancel);
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            // A plain, editable text box lets the user keep or change the formatted result after
            // browsing.
            field_type = KfiFieldTypes.SingleLineTextBox;
            return ActionResult.Success;
        }

        public async Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            try
            {
                var actionResult = _clientFactory.CreateApiClient(context, connection_settings, out var apiClient, out var errorMessage);
                if (actionResult != ActionResult.Success)
                {
                    if (actionResult == ActionResult.Failure)
                        context.LogUserErrorMessage($"ShowBrowseDialogAsync: {errorMessage}");
                    // Cancel is passed back to the host as is, while only Failure is reported to
                    // the user.
                    return actionResult;
                }

                var objectType = context.ReplacePlaceholders(kfi_field_settings[OBJECT_TYPE].Value);
                // Values inserted into the query have their quotes escaped, while the object type
                // is substituted without escaping.
                var metadataQuery = context.ReplacePlaceholders(kfi_field_settings[METADATA_QUERY].Value, null, EscapeQuotesInPlaceholderText);
                // The return format is not run through the context placeholders here, because its
                // placeholders are resolved per search hit further down.
                var return_format = kfi_field_settings[RETURN_FORMAT].Value;
                var resultLimit = kfi_field_settings[SEARCH_RESULT_LIMIT].ValueAsInt32();

                // The options combine the object type, the query and the limit. They are built
                // asynchronously, since the builder is given the API client.
                var searchOptions = await new SearchOptionsBuilder(context.Logger, apiClient)
                    .SetObjectTypes(objectType)
                    .SetMetadataQuery(metadataQuery)
                    .SetMaxResults(resultLimit)
                    .BuildAsync()
                    .ConfigureAwait(false);

                // Results come back page by page as an async stream, and every hit across all
                // pages is appended in the order it arrives.
                var searchResults = apiClient.AdvancedSearch.PostPaginatedAsync(searchOptions);
                // Clearing before the loop drops any earlier values, so a search with no hits
                // returns Success with an empty list.
                display_values.Clear();
                await foreach (var searchResult in searchResults.ConfigureAwait(false))
                {
                    var advancedSearchResponse = searchResult.Content;
                    // Pages with no content or no hits list are skipped rather than treated as
                    // errors.
                    if (advancedSearchResponse?.Hits is not null)
                    {
                        foreach (var searchHit in advancedSearchResponse.Hits)
                        {
                            var searchResultItem = searchHit.Result;

                            // Create replacers
                            var replacers = new IPlaceholderHandler[] {
                                new CatalogueFieldPlaceholderHandler(context.Logger, apiClient, searchResultItem.Id),
                                new ObjectPropertyPlaceholderHandler(context.Logger, apiClient, searchResultItem.Id),
                            };
                            // The replacer takes both handlers, giving placeholders access to
                            // catalogue field values as well as object property values.
                            var placeholderReplacer = new ObjectPropertyPlaceholderReplacer(context.Logger, replacers);

                            // Replace placeholders such as {TITLE} with values fetched through the client.
                            var newFormat = placeholderReplacer.Replace(return_format);

                            // Each hit adds exactly one entry, even if the format resolves to the
                            // same text as another hit.
                            display_values.Add(newFormat);
                        }
                    }
                }

                return ActionResult.Success;
            }
            catch (Exception ex)  // Catch within connector action with user friendly message
            {
                // The full exception goes to the log and only its message is shown, prefixed with
                // the method name.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialogAsync Ex: " + ex.Message);
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Used as the escaping callback in ReplacePlaceholders. Each double quote is doubled, so
        /// a"b becomes a""b, and a null input stays null.
        /// </summary>
        private static string EscapeQuotesInPlaceholderText(string input)
        {
            return input?.Replace("\"", "\"\"");
        }
        #endregion
    }
}
