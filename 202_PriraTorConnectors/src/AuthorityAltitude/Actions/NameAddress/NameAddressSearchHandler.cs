/*
 * Runs the search dialog's queries against the name register search endpoint. It copies the
 * filter, ordering and paging values of the dialog's query into request options and awaits the
 * client. On success the result objects are returned as rows. On any other status each error is
 * logged and an empty sequence is returned, so the dialog shows no rows instead of failing.
 * Exceptions thrown by the client call are not caught here.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixlevan.AuthorityAltitude.WebApi;
using Ixlevan.AuthorityAltitude.WebApi.NameRegister;
using PriraTor.Connectors.AuthorityAltitude.OData;
using PriraTor.Connectors.AuthorityAltitude.UI.WPF.AdvancedSearch;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.Connectors.AuthorityAltitude.Actions.NameAddress
{
    /// <summary>
    /// A handler for searching through the Name Register Web API
    /// </summary>
    internal sealed class NameAddressSearchHandler : IAdvancedSearchHandler
    {
        private readonly ILogger _logger;
        private readonly ODataQueryClient _client;

        public NameAddressSearchHandler(ILogger logger, ODataQueryClient client)
        {
            _logger = logger;
            _client = client;
        }

        public async Task<IEnumerable<JObject>> ExecuteAsync(ODataQuery odata_query, CancellationToken cancellation_token)
        {
            var query = new ODataQueryOptions
            {
                Filter = odata_query.Filter,
                OrderBy = odata_query.OrderBy,
                Skip = odata_query.Skip,
                Top = odata_query.Top
            };

            // ConfigureAwait(false) lets the rest of the method resume without returning to the
            // caller's context.
            var response = await _client.QueryAsync("api/v2/nameregister/names/search", query, cancellation_token).ConfigureAwait(false);
            if (response.Status == ApiResponseStatus.Success)
            {
                return response.Result;
            }

            // A failed query only logs warnings, so callers cannot tell an error from a search
            // with no matches.
            response.Errors.ForEach(error => _logger.LogWarning(error));
            return Enumerable.Empty<JObject>();
        }
    }
}
