/*
 * Lists the profile attributes of one configured repository as search nodes. The repository ID
 * comes from an action setting registered by AppendSettingDefinitions and read back by
 * LoadRepositoryProfileAttributesSearchSettings under the same key. GetSearchTypesAsync advertises
 * a single search type whose only field, Name, supports Equals. Search validates the setting,
 * fetches the attributes through the client, and optionally filters them with the converted
 * query's evaluator. It then projects each attribute into a node whose property keys match those
 * declared in NodeProperties.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.NetDocuments.ApiClients;
using PriraTor.Connectors.NetDocuments.ApiClients.Models;
using PriraTor.Connectors.NetDocuments.Client;
using PriraTor.Connectors.NetDocuments.Common.Search;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.NetDocuments.Service.Actions
{

    class SearchRepositoryProfileAttributes : ISearchHandler
    {
        /// <summary>
        /// Shared key for registering and reading the repository setting; both places must use the
        /// same value or the lookup finds a different setting.
        /// </summary>
        const string ROOT_REPOSITORY = "RootRepository";

        public void AppendSettingDefinitions(ISettings action_settings)
        {
            action_settings.AddTextSetting(ROOT_REPOSITORY, "Repository", "The Repository to search for Custom Attributes", TextBoxValidations.NotEmpty, null);
        }

        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            // Equals is the only operator offered, so filters on Name can only be exact matches.
            var operators = new[] { FilterOperators.Equals };

            var search_type = new SearchType
            (
                "RepositoryProfileAttributes",
                "Repository Profile Attributes",
                null
            );

            var fields = new List<SearchField>
            {
                new SearchField("Name", "Name", operators, null)
            };

            search_type.Fields.AddRange(fields);

            return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, new[] { search_type }));
        }

        public async Task<(IEnumerable<SearchNode>, SearchNodesResult)> Search(IContext context, NetDocumentsClient client, ISettings action_settings, SearchQuery search_query, CancellationToken cancellation_token)
        {
            var search_settings = LoadRepositoryProfileAttributesSearchSettings(action_settings);
            // An empty or missing repository ID stops before any client call and returns
            // InvalidConfiguration with no nodes.
            if (string.IsNullOrEmpty(search_settings.RootRepository))
            {
                return (null, new SearchNodesResult(StatusCodes.InvalidConfiguration, "A valid Repository ID is required to perform this operation"));
            }

            var query = SearchAction.QueryConvert(search_query);
            // On failure the client's status is converted and its error message is passed through,
            // again with a null node list.
            var client_result = await client.RepositoryGetProfileAttributesAsync(search_settings.RootRepository, cancellation_token).ConfigureAwait(false);

            if (!client_result.Success)
            {
                return (null, new SearchNodesResult(client_result.ToStatusCode(), client_result.ErrorMessage));
            }

            // A null query or one without an evaluator returns every attribute unfiltered.
            // Otherwise each element is kept only where the evaluator returns true.
            var custom_attributes = query?.Evaluator is null
                ? (IEnumerable<object>)client_result.Value
                : client_result.Value.Where(query.Evaluator);

            // ToList runs the filter and projection once, before returning. A null Id becomes an
            // empty string in both the node Id and its Id property. The booleans are formatted
            // into text, matching the String type declared for them in NodeProperties. A
            // successful search returns null as its result object.
            return (custom_attributes.Cast<ProfileAttributeModel>().Select(custom_attribute => new SearchNode
            {
                Id = custom_attribute.Id ?? "",
                IsContainer = false,
                Name = custom_attribute.Name,
                HasChildren = false,
                Properties = new()
                {
                    { "Id", custom_attribute.Id ?? "" },
                    { "Name", custom_attribute.Name },
                    { "Type", custom_attribute.TypeRaw },
                    { "IsRequired", $"{custom_attribute.IsRequired}" },
                    { "UseLookup", $"{custom_attribute.UseLookup}" }
                }
            }).ToList(), null);
        }

        /// <summary>
        /// Reads the raw setting value; emptiness is checked by the caller, not here.
        /// </summary>
        RepositoryProfileAttributesSearchSettings LoadRepositoryProfileAttributesSearchSettings(ISettings action_settings)
        {
            return new RepositoryProfileAttributesSearchSettings
            {
                RootRepository = action_settings[ROOT_REPOSITORY].Value
            };
        }

        /// <summary>
        /// These keys must match the dictionary keys filled in Search so that each node's values
        /// line up with the declared columns.
        /// </summary>
        public NodeProperty[] NodeProperties { get; } =
        [
            new NodeProperty("Id", "Id", NodePropertyTypes.String),
            new NodeProperty("Name", "Name", NodePropertyTypes.String),
            new NodeProperty("Type", "Type", NodePropertyTypes.String),
            new NodeProperty("IsRequired", "Is Required", NodePropertyTypes.String),
            new NodeProperty("UseLookup", "Use Lookup", NodePropertyTypes.String)
        ];
    }
}
