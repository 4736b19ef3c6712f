using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;

using Microsoft.Extensions.Logging;

using AlraVia.eDocs.RestApi;

using RestItem = AlraVia.eDocs.RestApi.Item;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.Service.Actions
{
    /// <summary>
    /// Folder Search action provider.
    /// </summary>
    /// <seealso cref="PriraTor.Connectors.Sdk.Service.Actions.ISearch" />
    /// <seealso cref="PriraTor.Connectors.Sdk.Service.IActionProvider" />
    internal class FolderSearchProvider : ISearch, IActionProvider
    {
        /// <summary>
        /// Setting key for the search form; defaults to "DEF_QBE" when defined in
        /// SettingDefinitions.
        /// </summary>
        private const string FORM_NAME = "FormName";

        private readonly Connector _connector;

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderSearchProvider"/> class.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <exception cref="System.ArgumentNullException">connector</exception>
        public FolderSearchProvider(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <summary>
        /// Get the settings definitions required by this action provider.
        /// </summary>
        /// <param name="context">Context for the action.</param>
        /// <param name="setting_definitions">Setting collection to define and add settings to.</param>
        /// <returns>
        /// True if successful, otherwise false;
        /// </returns>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // The form name is sent as SearchFormData.FormName on every search, so it must name a
            // form that exists on the server.
            setting_definitions.AddTextSetting(FORM_NAME, "Form Name", "Search form name.", TextBoxValidations.Default, "DEF_QBE");

            return true;
        }

        /// <summary>
        /// Gets the fields that can be searched.
        /// </summary>
        /// <param name="context">Context for the action.</param>
        /// <param name="connection_settings">Connection settings to use for the connection to the document store.</param>
        /// <param name="client_authorisation">Client authorisation information from connected user.</param>
        /// <param name="search_settings">Search action settings.</param>
        /// <param name="cancellation_token">Cancellation token.</param>
        /// <returns>
        /// Result of action indicating success, failure, or cancellation of the action.
        /// </returns>
        public async Task<GetSearchTypesResult> GetSearchTypesAsync(
            IContext context,
            ISettings connection_settings,
            ClientAuthorisation client_authorisation,
            ISettings search_settings,
            CancellationToken cancellation_token)
        {
            try
            {
                // Checked before any field is offered so a search cannot be built without a form.
                if (string.IsNullOrEmpty(search_settings[FORM_NAME].Value))
                {
                    context.Logger.LogWarning("Form Name is required.");

                    return new GetSearchTypesResult(StatusCodes.BeltafenGenFail, "A valid form name is required.");
                }

                // DOCNUM allows only Equal, while the text fields accept the operators mapped in the search.
                var result = new SearchType(
                    "Folders",
                    "Folders")
                {
                    Fields =
                    {
                        new SearchField(
                            "DOCNUM",
                            "Document Number",
                            new[] {
                                FilterOperators.Equal},
                            null),
                        new SearchField(
                            "DOCNAME",
                            "Document Name",
                            new[] { FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith, FilterOperators.Equal },
                            null),
                        new SearchField(
                            "AUTHOR_ID",
                            "Author",
                            new[] { FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith, FilterOperators.Equal },
                            null),
                        new SearchField(
                            "APP_ID",
                            "Application",
                            new[] { FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith, FilterOperators.Equal },
                            null),
                        new SearchField(
                            "TYPIST_ID",
                            "Typist",
                            new[] { FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith, FilterOperators.Equal },
                            null),
                    }
                };

                return new GetSearchTypesResult(StatusCodes.BeltafenOk, new[] { result });
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());

                return new GetSearchTypesResult(StatusCodes.BeltafenGenFail, ex.Message);
            }
        }

        /// <summary>
        /// Executes the search and returns the results.
        /// </summary>
        /// <param name="context">Context for the action.</param>
        /// <param name="connection_settings">Connection settings to use for the connection to the document store.</param>
        /// <param name="client_authorisation">Client authorisation information from connected user.</param>
        /// <param name="search_settings">Search action settings.</param>
        /// <param name="search_query">The search query.</param>
        /// <param name="parent_id">The parent identifier.</param>
        /// <param name="cancellation_token">Cancellation token.</param>
        /// <returns>
        /// Result of action indicating success, failure, or cancellation of the action.
        /// </returns>
        public async Task<SearchNodesResult> SearchNodesAsync(
            IContext context,
            ISettings connection_settings,
            ClientAuthorisation client_authorisation,
            ISettings search_settings,
            SearchQuery search_query,
            string parent_id,
            CancellationToken cancellation_token)
        {
            try
            {
                var (status, client, error) = await _connector.GetOrCreateClientAsync(
                    context,
                    connection_settings).ConfigureAwait(false);

                if (status != StatusCodes.BeltafenOk)
                {
                    return new SearchNodesResult(status, error);
                }

                using (client)
                {
                    var search = new SearchFormData();
                    search.FormName = search_settings[FORM_NAME].Value;
                    search.Criteria = new Dictionary<string, string>();
                    // Added first so searches return folders and workspaces only; if a filter also
                    // uses the ITEM_TYPE field, Dictionary.Add throws, and the catch turns that
                    // into BeltafenGenFail.
                    search.Criteria.Add("ITEM_TYPE", "F,W");

                    // Each field can appear once; a second filter on the same field throws on Add
                    // and the whole search fails.
                    foreach (var filter in search_query.Filters)
                    {
                        // Operators are mapped to wildcards, e.g. Contains "abc" becomes "*abc*",
                        // StartsWith "abc" becomes "abc*". Any operator not listed here is
                        // silently dropped from the criteria.
                        switch (filter.Operator)
                        {
                            case FilterOperators.Contains:
                                search.Criteria.Add(filter.FieldId, $"*{filter.Value}*");
                                break;
                            case FilterOperators.StartsWith:
                                search.Criteria.Add(filter.FieldId, $"{filter.Value}*");
                                break;
                            case FilterOperators.EndsWith:
                                search.Criteria.Add(filter.FieldId, $"*{filter.Value}");
                                break;
                            case FilterOperators.Equal:
                                search.Criteria.Add(filter.FieldId, filter.Value);
                                break;
                        }
                    }

                    context.Logger.LogInformation("Executing search for folders");

                    // Like browsing, only the first 250 results are returned, ordered by DOCNAME.
                    var results = await client.SearchesEvaluationPostAsync(
                        client.ConnectionInfo.Library,
                        search,
                        0,
                        250,
                        "DOCNAME",
                        null)
                        .ConfigureAwait(false);

                    // The search result is a flat list mapped item by item; parent_id is not
                    // applied to the query.
                    return new SearchNodesResult(
                        StatusCodes.BeltafenOk,
                        results.List?.Select(x => GetSearchNodeForItem(x)).ToList() ?? new List<SearchNode>());
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());

                return new SearchNodesResult(StatusCodes.BeltafenGenFail, ex.Message);
            }
        }

        private static SearchNode GetSearchNodeForItem(RestItem item)
        {
            var node = new SearchNode()
            {
                Id = item.Id.ToString(),
                Name = item.DocumentName,
                Properties = new Dictionary<string, string>()
            };

            // Documents are kept as non-containers here, unlike browsing, which filters them out.
            if (item.Type == "documents")
            {
                node.IsContainer = false;
            }
            else
            {
                node.IsContainer = true;
                node.HasChildren = true;
            }

            // Set DOCNAME to be the document id, as this will be used to identfy the document when applying the changes to the data nodes.
            // Since searches are typically performed via key values (indexes), use the document ids for the purposes of this search.
            node.Properties.Add("DOCNAME", item.Id.ToString());
            // DOCNUMBER holds the item's name while DOCNAME holds its id; downstream users of
            // these properties depend on this crossed mapping.
            node.Properties.Add("DOCNUMBER", item.DocumentName);
            node.Properties.Add("AUTHOR_ID", item.AuthorId);
            node.Properties.Add("TYPIST_ID", item.TypistId);

            return node;
        }
    }
}
