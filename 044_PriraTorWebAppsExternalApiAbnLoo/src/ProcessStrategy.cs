/*
 * Carries out ABN lookup requests. Process checks the capability id and passes matching requests
 * to ProcessAbnLookup, which reads searchText from the request JSON and queries the register's
 * name-match service. When the text, with spaces removed, parses as a whole number, it also
 * queries the ABN details service. Replies wrapped as callback(...) are unwrapped before
 * deserialising, and the details record goes ahead of the filtered name matches in Data. A request
 * without searchText gets an unsuccessful response rather than an exception.
 */
using System.Web;
using PriraTor.WebApps.ExternalApi.Operations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using Serilog.Context;

namespace PriraTor.WebApps.ExternalApi.AbnLookup;

internal class ProcessStrategy(AbnLookupEndpointModule module)
{
    private readonly ILogger _logger = Log.ForContext<ProcessStrategy>();
    // The register's address; the setting ABN_LOOKUP_BASE_URL (environment) points it elsewhere.
    private static readonly string BaseUrl = Environment.GetEnvironmentVariable("ABN_LOOKUP_BASE_URL") ?? "https://abr.business.gov.au";

    internal async Task<EndpointResponse?> Process(ExternalApiContext context,
       CancellationToken ct)
    {
        _logger.Information("Processing endpoint {endpoindId} with capability {capability}",
            context.EndpointId, context.CapabilityId);

        // Any other capability id is logged and raises InvalidOperationException instead of
        // returning an error response.
        if (context.CapabilityId == "abnLookup")
        {
            return await ProcessAbnLookup(context, ct);
        }

        _logger.Error("Capability {capability} not recognised", context.CapabilityId);
        throw new InvalidOperationException("Invalid capability");
    }

    private async Task<EndpointResponse?> ProcessAbnLookup(ExternalApiContext context,
        CancellationToken ct)
    {
        _logger.Debug("Processing ABN lookup request");

        // The connection must hold an apiKey setting; the null-forgiving operator only silences
        // the warning, so a missing setting fails with a null reference here.
        var apiKey = context.Connection.FirstOrDefault(s => s.Id == "apiKey")!.Value;

        if (!string.IsNullOrEmpty(context.Payload.RequestObject))
        {
            _logger.Debug($"Abn lookup request obj: {context.Payload.RequestObject}");
            // Invalid JSON makes Parse throw; a body without searchText falls through to the
            // unsuccessful response at the end.
            var requestObject = JObject.Parse(context.Payload.RequestObject);
            if (requestObject.ContainsKey("searchText"))
            {
                // Marked successful before any call is made, so a failing HTTP status still
                // returns a success carrying whatever Data was collected.
                var apiResponse = new EndpointResponse
                {
                    IsSuccess = true,
                    Reference = Guid.NewGuid().ToString(),
                    Timestamp = DateTimeOffset.UtcNow,
                    Message = "ReturningSearch",
                    Data = []
                };

                var rawSearchText = requestObject["searchText"] + "";
                var searchText = HttpUtility.UrlEncode(rawSearchText);
                _logger.Debug($"Abn lookup search {searchText}");
                var url = $"{BaseUrl}/json/MatchingNames.aspx?name={searchText}&maxResults=50&guid={apiKey}";

                var client = new HttpClient();
                var apiRawResponse = await client.GetAsync(url, ct);
                if (apiRawResponse.IsSuccessStatusCode)
                {
                    var abnResp = await apiRawResponse.Content.ReadAsStringAsync();
                    if (abnResp.StartsWith("callback(") && abnResp.EndsWith(")"))
                    {
                        // Drops the 9-character "callback(" prefix and the final parenthesis, so
                        // callback({...}) becomes {...}.
                        abnResp = abnResp[9..^1];
                    }

                    _logger.Debug($"Abn lookup search result {abnResp}");
                    var abnResults = JsonConvert.DeserializeObject<AbnResults>(abnResp);

                    // Only names whose AbnStatus equals this exact string are kept, while the
                    // logged count covers all names before filtering.
                    apiResponse.Data.AddRange(abnResults.Names.Where(y => y.AbnStatus == "0000000001"));
                    _logger.Debug($"Abn lookup search result count: {abnResults.Names.Count}");
                }

                // Spaces are removed first, so "12 345" parses as 12345; the URL gets the parsed
                // number, so a leading zero in the text is dropped.
                if (long.TryParse(rawSearchText.Replace(" ", ""), out var abn))
                {
                    _logger.Debug("Search text is an ABN");
                    // if the search text is an ABN, we can try to get the ABN details
                    url = $"{BaseUrl}/json/AbnDetails.aspx?abn={abn}&guid={apiKey}";
                    apiRawResponse = await client.GetAsync(url, ct);
                    if (apiRawResponse.IsSuccessStatusCode)
                    {
                        var abnResp = await apiRawResponse.Content.ReadAsStringAsync();
                        if (abnResp.StartsWith("callback(") && abnResp.EndsWith(")"))
                        {
                            abnResp = abnResp[9..^1];
                        }

                        _logger.Debug($"Abn lookup search result {abnResp}");
                        var abnLookupRecord = JsonConvert.DeserializeObject<AbnLookupRecord>(abnResp);
                        // Prepending places the details record ahead of the name matches.
                        apiResponse.Data = apiResponse.Data.Prepend(abnLookupRecord).ToList();
                    }
                }

                return apiResponse;
            }
        }

        return new EndpointResponse
        {
            IsSuccess = false,
            Reference = Guid.NewGuid().ToString(),
            Timestamp = DateTimeOffset.UtcNow,
            Message = "No search returned"
        };
    }

    /// <summary>
    /// Shape of the name-match reply; only its Names list is read.
    /// </summary>
    private class AbnResults()
    {
        public List<AbnLookupRecord> Names { get; set; }
    }
}
