/*
 * Handles requests for the endpoint by dispatching on capability id: only addressSearch is served,
 * and any other id is logged and thrown. Within that capability, the JSON payload picks the call.
 * searchText runs a predictive query and returns a list of suggestion records. addressId fetches
 * one address and returns one flattened record. An empty payload, or one with neither key, gets a
 * failure response. Both calls send the connection's apiKey and build their URLs on BaseUrl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.ExternalApi.CalbeTra;
using PriraTor.WebApps.ExternalApi.Operations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;

namespace PriraTor.WebApps.ExternalApi.Geoscape
{
	/// <summary>
	/// Defines the implemented strategy for processing requests
	/// </summary>
	internal class ProcessStrategy
	{
		private readonly GeoscapeEndpointModule _module;
		private readonly ILogger _logger = Log.ForContext<ProcessStrategy>();
		// The service's address; the setting GEOSCAPE_BASE_URL (environment) points it elsewhere.
		private static readonly string BaseUrl = Environment.GetEnvironmentVariable("GEOSCAPE_BASE_URL") ?? "https://api.psma.com.au";

		public ProcessStrategy(GeoscapeEndpointModule module)
		{
			_module = module;
		}

		/// Ask and return a response from the external API.
		public async Task<EndpointResponse> Process(
			ExternalApiContext context,
			CancellationToken ct)
		{
			_logger.Information("Processing endpoint {endpoindId} with capability {capability}", context.EndpointId, context.CapabilityId);
			// Exact, case-sensitive match against the Id set in GeoscapeAddressSearchCapability.
			if (context.CapabilityId == "addressSearch")
			{
				return await ProcessGeoscapeAddressSearch(context, ct);
			}
			else
			{
				_logger.Error("Capability {capability} not recognised", context.CapabilityId);
				// Unknown capabilities reach the caller as an exception, not as an
				// EndpointResponse with IsSuccess false.
				throw new InvalidOperationException("Invalid capability");
			}
		}

		private async Task<EndpointResponse> ProcessGeoscapeAddressSearch(ExternalApiContext context, CancellationToken ct)
		{
			// The key comes from the apiKey connection setting declared by GeoscapeEndpointModule.
			var apiKey = context.Connection.FirstOrDefault(s => s.Id == "apiKey").Value;
			if (!string.IsNullOrEmpty(context.Payload.RequestObject))
			{
				// Parse throws on malformed JSON, so such payloads propagate as exceptions rather
				// than as the failure response.
				var request = JObject.Parse(context.Payload.RequestObject);
				// When both keys are present, searchText wins and addressId is ignored.
				if (request.ContainsKey("searchText"))
				{
					// Encoding turns spaces into plus signs, so "1 main" is sent as query=1+main.
					var searchText = System.Web.HttpUtility.UrlEncode(request["searchText"].ToString());
					var url = $"{BaseUrl}/v1/predictive/address?query={searchText}";

					var validStates = context.Settings.FirstOrDefault(s => s.Id == "state");
					if (validStates != null && !string.IsNullOrEmpty(validStates.Value))
					{
						// Appended unencoded, exactly as configured.
						url += $"&stateTerritory={validStates.Value}";
					}

					// A header value built from only a scheme sends the bare key as the
					// Authorization header.
					using var client = new HttpClient
					{
						DefaultRequestHeaders = { Authorization = new AuthenticationHeaderValue(apiKey) }
					};
					using var response = await  client.GetAsync(url, ct);
					var recordData = new List<EndpointRecord>();
					// A non-success status is not reported as a failure: the response still has
					// IsSuccess true, only with empty Data.
					if (response.IsSuccessStatusCode)
					{
						var content = await response.Content.ReadAsStringAsync();
						var result = JsonConvert.DeserializeObject<GeoscapeResult>(content);
						foreach (var address in result.Suggest)
						{
							recordData.Add(new GeoscapeEndpointRecord
							{
								Address = address.Address,
								Id = address.Id,
								Rank = address.Rank,
							});
						}
					}

					// Each response carries a fresh GUID as its Reference.
					return new EndpointResponse
					{
						IsSuccess = true,
						Reference = Guid.NewGuid().ToString(),
						Timestamp = DateTimeOffset.UtcNow,
						Message = "ReturningSearch",
						Data = recordData
					};
				}
				else if (request.ContainsKey("addressId"))
				{
					var addressId = System.Web.HttpUtility.UrlEncode(request["addressId"].ToString());
					// The include parameter asks for the nested objects that fill addressDetails
					// and localGovernmentArea.
					var url = new Uri($"{BaseUrl}/v1/addresses/{addressId}?include=addressDetails,localGovernmentArea");
					using var client = new HttpClient
					{
						DefaultRequestHeaders = { Authorization = new AuthenticationHeaderValue(apiKey) }
					};
					using var response = await client.GetAsync(url, ct);
					var recordData = new List<EndpointRecord>();
					if (response.IsSuccessStatusCode)
					{
						var content = await response.Content.ReadAsStringAsync();
						var result = JsonConvert.DeserializeObject<GeoscapeAddressAPIRecord>(content);
						// Street is the text before the first comma of formattedAddress, or the
						// whole string when there is no comma; "A, B, C" gives "A".
						recordData.Add(new GeoscapeAddressRecord
						{
							Id = result.addressId,
							Street = result.addressDetails.formattedAddress.Split(',')[0],
							LocalityName = result.addressDetails.localityName,
							StateTerritory = result.addressDetails.stateTerritory,
							Postcode = result.addressDetails.postcode,
							FormattedAddress = result.addressDetails.formattedAddress,
							LocalGovernmentArea = result.localGovernmentArea.lgaName
						});
					}

					return new EndpointResponse
					{
						IsSuccess = true,
						Reference = Guid.NewGuid().ToString(),
						Timestamp = DateTimeOffset.UtcNow,
						Message = "ReturningAddress",
						Data = recordData
					};
				}
			}

			// Reached for an empty payload or for one with neither searchText nor addressId.
			return new EndpointResponse
			{
				IsSuccess = false,
				Reference = Guid.NewGuid().ToString(),
				Timestamp = DateTimeOffset.UtcNow,
				Message = "No search returned",
			};
		}
	}
}
