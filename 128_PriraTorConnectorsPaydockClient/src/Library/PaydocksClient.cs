/*
 * Routes every call through SendAsync, which builds the full address from the base and a relative
 * path, adds both keys as headers, writes any body as web-style JSON and turns the answer into a
 * ClientResult.
 */
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using Paydock_dotnet_sdk.Models;

namespace PriraTor.Connectors.Paydock.Library;

/// <summary>
/// The connector's client for the Paydock API (v1): lists the gateways, adds a customer with a card, adds a card to
/// the vault. Calls carry the secret key in the x-user-secret-key header; an answer other than 2xx becomes an Error
/// result with the service's message.
/// </summary>
public class PaydocksClient
{
  /// <summary>
  /// Web defaults write C# property names as camelCase and match names without regard to case when
  /// reading.
  /// </summary>
  private static readonly JsonSerializerOptions JSON = new(JsonSerializerDefaults.Web);
  private readonly ILogger _logger;
  private readonly Uri _base_address;
  private readonly string _public_key;
  private readonly string _secret_key;

  public PaydocksClient(ILogger logger, Uri environment, string public_key, string secret_key)
  {
    _logger = logger;
    _base_address = environment;
    _public_key = public_key;
    _secret_key = secret_key;
  }

  public async Task<ClientResult<List<Gateway>>> GetGatewaysAsync()
  {
    var result = await SendAsync<GatewayItemsResponse>(HttpMethod.Get, "v1/gateways", null).ConfigureAwait(false);
    // A missing resource or data gives an empty list, so a successful result never holds a null
    // list.
    return result.Success ? ClientResult<List<Gateway>>.Ok(result.Value.resource?.data ?? []) : ClientResult<List<Gateway>>.Error(result.ErrorMessage);
  }

  public Task<ClientResult<CustomerResponse>> AddCustomerAsync(CustomerRequest request) =>
    SendAsync<CustomerResponse>(HttpMethod.Post, "v1/customers", request);

  public Task<ClientResult<VaultResponse>> AddCardtoVaultAsync(VaultRequest request) =>
    SendAsync<VaultResponse>(HttpMethod.Post, "v1/vault/payment_sources", request);

  private async Task<ClientResult<TResponse>> SendAsync<TResponse>(HttpMethod method, string path, object? body)
  {
    using var http_client = new HttpClient();
    // The relative path replaces the base's last segment unless the base ends in a slash: a base
    // path of /sandbox gives /v1/gateways, while /sandbox/ gives /sandbox/v1/gateways.
    using var request = new HttpRequestMessage(method, new Uri(_base_address, path));
    request.Headers.Add("x-user-secret-key", _secret_key);
    request.Headers.Add("x-user-public-key", _public_key);
    if (body is not null)
    {
      // Written by the runtime type, so the properties of a derived request object are included
      // too.
      request.Content = JsonContent.Create(body, body.GetType(), options: JSON);
    }

    _logger.LogDebug($"{method} {request.RequestUri}");
    using var response = await http_client.SendAsync(request).ConfigureAwait(false);
    string content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
    if (!response.IsSuccessStatusCode)
    {
      string? message = null;
      try
      {
        message = JsonSerializer.Deserialize<ErrorResponse>(content, JSON)?.error?.message;
      }
      catch (JsonException)
      {
      }
      // Falls back to the status code and reason, e.g. 401 Unauthorized, when the body is not JSON
      // or carries no error message.
      return ClientResult<TResponse>.Error(message ?? $"{(int)response.StatusCode} {response.ReasonPhrase}");
    }

    return ClientResult<TResponse>.Ok(JsonSerializer.Deserialize<TResponse>(content, JSON)!);
  }
}
