/*
 * Calls the Merchant Warrior token API. AddCardAsync turns card details into named parameters, and
 * PostAsync adds the merchant UUID, API key and method name as a query string on the /token/
 * endpoint. It then sends a POST and deserialises the XML reply into the requested type. The
 * constructor fixes the endpoint and credentials, so every call on one instance uses the same
 * account.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Serialization;
using PriraTor.Connectors.MerchantWarrior.Library.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.MerchantWarrior.Library;

internal class TokenPaymentsClient
{
	// ===================================================================================
	// Logger & Properties
	// ===================================================================================

	/// <summary>
	/// The logger instance for logging.
	/// </summary>
	private ILogger Logger { get; }

	// -----------------------------------------------------------------------------------

	/// <summary>
	/// The endpoint URL.
	/// </summary>
	public Uri EndpointUrl { get; }

	// -----------------------------------------------------------------------------------

	/// <summary>
	/// The Merchant UUID.
	/// </summary>
	public string MerchantUuid { get; }

	// -----------------------------------------------------------------------------------

	/// <summary>
	/// The API key.
	/// </summary>
	public string ApiKey { get; }

	// ===================================================================================
	// Constructor
	// ===================================================================================

	public TokenPaymentsClient(ILogger logger, Uri base_address, string merchant_uuid, string api_key)
	{
		if (base_address == null)
			throw new ArgumentNullException(nameof(base_address));
		if (string.IsNullOrEmpty(merchant_uuid))
			throw new ArgumentNullException(nameof(merchant_uuid));
		if (string.IsNullOrEmpty(api_key))
			throw new ArgumentNullException(nameof(api_key));

		Logger = logger ?? throw new ArgumentNullException(nameof(logger));
		// The leading slash makes the path absolute, so it replaces any path on the base:
		// host/api/ becomes host/token/.
		EndpointUrl = new Uri(base_address, "/token/");
		MerchantUuid = merchant_uuid;
		ApiKey = api_key;
	}

	// ===================================================================================
	// addCard
	// ===================================================================================

	public async Task<AddCardResponse> AddCardAsync(string card_name, string card_number, string expiry_month, string expiry_year, bool? global_vault = null, string email_address = null, string contact_number = null)
	{
		Dictionary<string, string> parameters = [];
		parameters.Add("cardName", card_name);
		parameters.Add("cardNumber", card_number);
		parameters.Add("cardExpiryMonth", expiry_month);
		parameters.Add("cardExpiryYear", expiry_year);
		// Null leaves cardGlobal out of the request; true sends 1 and false sends 0.
		if (global_vault != null)
			parameters.Add("cardGlobal", (global_vault == true) ? "1" : "0");
		if (email_address != null)
			parameters.Add("cardEmail", email_address);
		if (contact_number != null)
			parameters.Add("cardContact", contact_number);
		return await PostAsync<AddCardResponse>("addCard", parameters);
	}

	// ===================================================================================
	// POST
	// ===================================================================================

	private async Task<TResponse> PostAsync<TResponse>(string method, IDictionary<string, string> parameters) where TResponse : class
	{
		if (string.IsNullOrEmpty(method))
			throw new ArgumentNullException(nameof(method));

		// Create the HTTP client.
		using (var http_client = new HttpClient())
		{
			UriBuilder url_builder = new UriBuilder(EndpointUrl);

			// Log the base endpoint URL without the parameter values.
			Logger.LogInformation($"HTTP POST '{EndpointUrl}'");

			// Build the endpoint URL (with the API key).
			url_builder.Query = BuildQueryString(MerchantUuid, ApiKey, method, parameters);
			// The POST below sends a null body, so this URI carries every parameter the server
			// receives.
			Uri endpoint_url = url_builder.Uri;

			// Submit the POST request.
			using (var response = await http_client.PostAsync(endpoint_url, null))
			{
				// Read the response stream from the server.
				Logger.LogDebug("Reading response stream");
				using (Stream stream = await response.Content.ReadAsStreamAsync())
				{
					// Deserialise the XML response.
					Logger.LogDebug($"Deserialising XML to {typeof(TResponse).Name}");
					// The body is read as XML of TResponse. A body without the expected root
					// element makes Deserialize throw InvalidOperationException, which propagates
					// to the caller.
					XmlSerializer serialiser = new XmlSerializer(typeof(TResponse));
					return (TResponse)serialiser.Deserialize(stream)!;
				}
			}
		}
	}

	/// <summary>
	/// The three fixed keys go in first, so a parameter with one of those names makes
	/// Dictionary.Add throw ArgumentException rather than override them.
	/// </summary>
	private static string BuildQueryString(string merchant_uuid, string api_key, string method, IDictionary<string, string> parameters)
	{
		Dictionary<string, string> query_parameters = [];
		query_parameters.Add("merchantUUID", merchant_uuid);
		query_parameters.Add("apiKey", api_key);
		query_parameters.Add("method", method);
		foreach (var kvp in parameters)
			query_parameters.Add(kvp.Key, kvp.Value);
		// Only values are escaped, and a null value becomes empty: cardName "A B" gives
		// cardName=A%20B. Pairs are joined with & and no leading question mark, which setting
		// UriBuilder.Query supplies.
		return string.Join("&", query_parameters.Select(kvp => kvp.Key + '=' + Uri.EscapeDataString(kvp.Value ?? "")));
	}

	// ===================================================================================
}
