using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.Laserfiche.Service.Actions
{
    partial class DocumentAndFolderSearchProvider
    {
        /// <summary>
        /// The search types SearchNodesAsync answers (its TypeIds: Documents, Documents and Folders, Folders), each
        /// searching by entry name or by text with the operators it turns into patterns.
        /// </summary>
        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation,
            ISettings search_settings, CancellationToken cancellation_token)
        {
            FilterOperators[] operators = { FilterOperators.Equals, FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith };
            var types = new List<SearchType>();
            foreach (var type_id in SEARCH_TYPES)
            {
                var type = new SearchType(type_id, type_id);
                type.Fields.Add(new SearchField("Name", "Name", operators));
                type.Fields.Add(new SearchField("Text", "Text", operators));
                types.Add(type);
            }
            return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, types));
        }
    }
}
