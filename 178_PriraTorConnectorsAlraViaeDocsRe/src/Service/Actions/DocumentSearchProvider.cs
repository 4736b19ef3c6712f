/*
 * Runs document searches against eDocs for the connector SDK. SettingDefinitions declares a
 * required search form name. GetSearchTypesAsync refuses to describe any fields until that name is
 * set, then offers a single Documents type with five filterable fields. SearchNodesAsync turns the
 * caller's filters into eDocs search form criteria, evaluates the form through a client from the
 * Connector, and maps each returned Item with GetSearchNodeForItem. Any exception becomes a Failed
 * result carrying the exception message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.Resources;
using Microsoft.Extensions.Logging;
using AlraVia.eDocs.RestApi;
using SearchType = PriraTor.Connectors.Sdk.Service.Actions.Search.SearchType;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.Service.Actions
{
    internal class DocumentSearchProvider : ISearch
    {
        /// <summary>
        /// Setting key written by SettingDefinitions and read by both GetSearchTypesAsync and
        /// SearchNodesAsync.
        /// </summary>
        private const string FORM_NAME = "FormName";

        private readonly Connector _connector;

        public DocumentSearchProvider(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // Defaults to "DEF_QBE"; SearchNodesAsync sends the value as the eDocs form name.
            setting_definitions.AddTextSetting(FORM_NAME, "Form Name", "Search form name.", TextBoxValidations.Required, "DEF_QBE");
            return true;
        }

        public async Task<GetSearchTypesResult> GetSearchTypesAsync(
            IContext context,
            ISettings connection_settings, 
            ClientAuthorisation client_authorisation, 
            ISettings search_settings, 
            CancellationToken cancellation_token)
        {
            try
            {
                // An empty or missing value stops here with Failed, before any search type is
                // built.
                if (string.IsNullOrEmpty(search_settings[FORM_NAME].Value))
                {
                    context.Logger.LogWarning("Form Name is required.");
                    return new GetSearchTypesResult(StatusCodes.Failed, "A valid form name is required.");
                }

                // The field ids are passed straight into the search criteria by SearchNodesAsync,
                // so they must be names the configured search form accepts.
                var document_type = new SearchType("Documents", "Documents", null);
                // Document number only supports equality, since wildcard matching has no meaning
                // for a numeric id; the text fields accept the operators mapped in the search.
                document_type.Fields.Add(new SearchField("DOCNUM", "Document Number",
                    new[] { FilterOperators.Eq }));
                document_type.Fields.Add(new SearchField("DOCNAME", "Document Name",
                    new[] { FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith, FilterOperators.Eq }));
                document_type.Fields.Add(new SearchField("AUTHOR_ID", "Author",
                    new[] { FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith, FilterOperators.Eq }));
                document_type.Fields.Add(new SearchField("APP_ID", "Application",
                       new[] { FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith, FilterOperators.Eq }));
                    document_type.Fields.Add(new SearchField("TYPIST_ID", "Typist",
                new[] { FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith, FilterOperators.Eq }));

                // Exactly one search type is offered, so every query arrives as a document search.
                return new GetSearchTypesResult(StatusCodes.OK, new[] { document_type });
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                return new GetSearchTypesResult(StatusCodes.Failed, e.Message);
            }
        }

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
                (StatusCodes status_code, EdocsClient client, string status_text) =
                    await _connector.GetOrCreateClientAsync(context, connection_settings);

                if (status_code != StatusCodes.OK)
                {
                    return new SearchNodesResult(status_code, status_text);
                }
                
                using (client)
                {
                    // The form name comes from the same setting validated in GetSearchTypesAsync,
                    // but it is not re-checked here.
                    var form_data = new SearchFormData();
                    form_data.FormName = search_settings[FORM_NAME].Value;
                    form_data.Criteria = new Dictionary<string, string>();
                    // Document criteria
                    form_data.Criteria.Add("ITEM_TYPE","D");

                    // Criteria is filled with Dictionary.Add, so a second filter on the same
                    // field, or one on ITEM_TYPE, throws ArgumentException, which the catch turns
                    // into a Failed result.
                    foreach (SearchFilter filter in search_query.Filters)
                    {
                        // Operators become eDocs wildcard patterns: Contains "smith" gives
                        // "*smith*", StartsWith gives "smith*", EndsWith gives "*smith", and Eq
                        // passes the value unchanged; any other operator is skipped without adding
                        // a criterion.
                        switch (filter.Operator)
                        {
                            case FilterOperators.Contains:
                                form_data.Criteria.Add(filter.FieldId, "*" + filter.Value + "*");
                                break;

                            case FilterOperators.StartsWith:
                                form_data.Criteria.Add(filter.FieldId, filter.Value + "*");
                                break;

                            case FilterOperators.EndsWith:
                                form_data.Criteria.Add(filter.FieldId, "*" + filter.Value);
                                break;

                            case FilterOperators.Eq:
                                form_data.Criteria.Add(filter.FieldId, filter.Value);
                                break;
                        }
                    }

                    
                    // Build configured node properties
                    var properties = new List<NodeProperty>();
                    properties.Add(new NodeProperty("DOCNUM", "Document Number",
                        NodePropertyTypes.Id));
                    properties.Add(new NodeProperty("DOCNAME", "Document Name",
                        NodePropertyTypes.Name));
                    properties.Add(new NodeProperty("AUTHOR_ID", "Author",
                        NodePropertyTypes.Name));
                    properties.Add(new NodeProperty("TYPIST_ID", "Typist",
                        NodePropertyTypes.Name));
                    
                    context.Logger.LogInformation("Executing search for documents");
                    
                    
                    // Page size is 250
                    ListResponse<Item> data =
                        await client.SearchesEvaluationPostAsync(
                            client.ConnectionInfo.Library, form_data, 0, 250, "DOCNAME", null);

                    // Return nodes
                    IEnumerable<SearchNode> nodes = data.List?.Select(GetSearchNodeForItem).ToList() ?? new List<SearchNode>();
                    // A null List gives an empty result rather than an error; only the first 250
                    // matches, ordered by DOCNAME, are ever returned.
                    return new SearchNodesResult(StatusCodes.OK, nodes);
                }
            }
            catch (Exception e)
            {
                // Connection failures, evaluation errors and duplicate criteria all end here as
                // Failed with the exception message.
                context.Logger.LogWarning(e, e.ToString());
                return new SearchNodesResult(StatusCodes.Failed, e.Message);
            }
        }
        
        /// <summary>
        /// Builds a search node whose property keys match the field ids used in the search
        /// criteria.
        /// </summary>
        private static SearchNode GetSearchNodeForItem(
            Item item)
        {
            var node = new SearchNode
            {
                Id = item.Id.ToString(),
                Name = item.DocumentName,
                Properties = new Dictionary<string, string>()
            };

            // Items whose Type is exactly "documents" are leaves; any other type is reported as a
            // container with children.
            if (item.Type == "documents")
            {
                node.IsContainer = false;
            }
            else
            {
                node.IsContainer = true;
                node.HasChildren = true;
            }

            // The document name appears both as the node Name and as the DOCNAME property.
            node.Properties.Add("DOCNAME", item.DocumentName);
            // The document number is stored under DOCNUM, matching the declared property.
            node.Properties.Add("DOCNUM", item.Id.ToString());
            node.Properties.Add("AUTHOR_ID", item.AuthorId);
            node.Properties.Add("TYPIST_ID", item.TypistId);

            return node;
            
        }
    }
}
