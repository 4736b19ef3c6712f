/*
 * Handles two MediatR requests for external API fields. An endpoint request looks up the field's
 * configuration through the field locator. It then passes the payload to the endpoint service and
 * copies the outcome into ExternalApiResults. An address request sends the payload text as a query
 * to a predictive address web service and returns its suggestions. Only the endpoint path uses the
 * injected services, and the two paths share no other state.
 */
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Administration;
using PriraTor.WebApps.Attributes;
using PriraTor.WebApps.Core;
using PriraTor.WebApps.Core.Contracts;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.Indexing.Support;
using PriraTor.WebApps.Seedwork.API.Exceptions;
using PriraTor.WebApps.Session;
using PriraTor.WebApps.Session.Scans;
using PriraTor.WebApps.Storage;
using PriraTor.WebApps.Users;
using PriraTor.WebApps.Web.Models.Shared.Fields;
using PriraTor.WebApps.Web.Models.Shared.Queues;
using PriraTor.WebApps.Web.Models.Shared.Scans;
using PriraTor.WebApps.Web.Models.Shared.Transfobs;
using MediatR;
using Newtonsoft;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Transactions;
using System.Web;
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.ExternalApi;
using PriraTor.WebApps.Web.Helpers.Fields;
using PriraTor.WebApps.Web.Requests.ExternalApi;
using Response = PriraTor.WebApps.Web.Models.Shared.Fields.ExecuteExternalApiResponse;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers
{
  public class ExecuteExternalApiHandler : IRequestHandler<ExecuteExternalApiRequest, Response>,
    IRequestHandler<ExecuteEndpointRequest, ExternalApiResults>
  {
    /// <summary>
    /// Matches the JSON body of the address service. Newtonsoft maps Suggest to a "suggest" member
    /// because its name matching ignores case by default.
    /// </summary>
    public class GeoscapeResult
    {
      public List<GeoscapeAddress> Suggest { get; set; }
    }

    public class GeoscapeAddress
    {
      public string Address { get; set; }
      public string Rank { get; set; }
      public string Id { get; set; }
    }

    private readonly IFieldLocatorStrategy _fieldLocator;
    private readonly IExternalApiEndpointService _endpointService;

    public ExecuteExternalApiHandler(IFieldLocatorStrategy fieldLocator, IExternalApiEndpointService endpointService)
    {
      _fieldLocator = fieldLocator;
      _endpointService = endpointService;
    }

    /// <summary>
    /// An external API field's call (the fields API, written for the build): the payload goes to the endpoint instance
    /// and capability the field is configured with, under the field's settings, and the endpoint's answer comes back.
    /// </summary>
    public async Task<ExternalApiResults> Handle(ExecuteEndpointRequest request, CancellationToken cancellationToken)
    {
      // A missing field throws KeyNotFoundException before the endpoint service is called. The
      // null-coalescing throw guarantees config is read from a non-null field.
      var config = (_fieldLocator.GetField<ExternalApiField>(request.PageId, request.FieldId)
                    ?? throw new KeyNotFoundException($"Unable to find field with id: {request.FieldId}")).ExternalApiConfig;
      var response = await _endpointService.ProcessRequest(config.InstanceId, config.CapabilityId, config.Settings, request.Payload, cancellationToken);

      // Each Data item is boxed to object and copied into a new array. A null Data stays null.
      return new ExternalApiResults
      {
        IsSuccess = response.IsSuccess, Message = response.Message, Reference = response.Reference, Data = response.Data?.Cast<object>().ToArray()
      };
    }

    public async Task<Response> Handle(ExecuteExternalApiRequest request, CancellationToken cancellationToken)
    {
      var responseModel = new Response();

      // URL-encoding keeps spaces and symbols in the user text from breaking the query string; for
      // example, "1 Main St" becomes "1+Main+St".
      var pobox = HttpUtility.UrlEncode(request.Payload);

      var url = $"https://api.psma.com.au/v1/predictive/address?query={pobox}";

      var httpClient = new HttpClient();
      httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("YOUR_GEOSCAPE_API_KEY");

      var httpResponse = await httpClient.GetAsync(url, cancellationToken);

      // On a non-success status, the response keeps the empty address list set in its constructor.
      if (httpResponse.IsSuccessStatusCode)
      {
        var responseString = await httpResponse.Content.ReadAsStringAsync();

        var geoResult = JsonConvert.DeserializeObject<GeoscapeResult>(responseString);

        // If the body has no suggest member, Addresses becomes null instead of staying empty.
        responseModel.Addresses = geoResult.Suggest;
      }

      return responseModel;
    }
  }
}
