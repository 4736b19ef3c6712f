/*
 * Gets an app-only token from the application's own identity server through the client credentials
 * grant, asking for the eim.groups.read scope. The client id, encrypted secret and server address
 * come from the cached authentication settings. RefreshToken just repeats GetToken, and setToken
 * writes the token, a shortened duration and Status onto the provider.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Administration.Infrastructure.Models.OAuth;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Feature.OAuth.Modules
{
	internal class PriratorIdentityManagement : IOAuthModule
	{
		private readonly SettingsManager _settingsManager;
		private readonly ILogger<PriratorIdentityManagement> _logger;
		private readonly IEncryptionHelper _encryption;

		public string type { get; } = "eim";

		public PriratorIdentityManagement(SettingsManager settingsManager, IEncryptionHelper encryption, ILogger<PriratorIdentityManagement> logger)
		{
			_settingsManager = settingsManager;
			_encryption = encryption;
			_logger = logger;
		}

		public async Task<OAuthProvider> CreateProvider(Guid id, string code, string callbackUrl,
			IDictionary<string, string> additionalValues = null)
		{
			// Starts with a 1200 second duration. The stored code only makes QueryProvider take
			// its GetToken branch; the request never sends it.
			return new EimProvider()
			{
				Id = id,
				TokenDuration = 1200,
				ProviderType = type,
				Status = "Pending Authentication",
				CallbackUrl = callbackUrl,
				RefreshToken = code
			};
		}

		public Task UpdateProvider(OAuthProvider provider, string code, IDictionary<string, string> additionalValues = null)
		{
			// Registering an existing id of this type again through OAuthService.CreateProvider
			// ends here with an exception.
			throw new NotSupportedException("Updating this provider is not supported.");
		}

		public async Task GetToken(OAuthProvider provider)
		{
			var tenantUrl = new Uri(new Uri(_settingsManager.Cached.AuthenticationSettings.ServerAddress), "connect/token");

			using (var client = new HttpClient())
			{
				// The decrypted secret is URL encoded so reserved characters in it keep the form intact;
				// a null secret is sent as an empty value.
				var parameters = $"client_id={_settingsManager.Cached.AuthenticationSettings.OpenIdClient}&client_secret={Uri.EscapeDataString(_encryption.Decrypt(_settingsManager.Cached.AuthenticationSettings.OpenIdSecret) ?? string.Empty)}&grant_type=client_credentials";

				parameters += "&scope=eim.groups.read";

				var response = await client.PostAsync(tenantUrl, new StringContent(parameters, Encoding.UTF8, "application/x-www-form-urlencoded"));

				await setToken(provider, response);
			}
		}

		public async Task RefreshToken(OAuthProvider provider)
		{
			//not required as this is a non code flow
			//does not support refresh token

			await GetToken(provider);
		}

		private async Task setToken(OAuthProvider provider, HttpResponseMessage response)
		{
			if (response.IsSuccessStatusCode)
			{
				var responseContent = await response.Content.ReadAsStringAsync();

				var parsedResponseContent = JObject.Parse(responseContent);

				provider.AccessToken = parsedResponseContent["access_token"].ToString();
				// For expires_in 3600 this stores 3300. A missing access_token or expires_in
				// throws instead of setting an Error status.
				provider.TokenDuration = int.Parse(parsedResponseContent["expires_in"].ToString()) - 300; //reduce by 5 min to aid database lookup delay
				provider.LastUpdated = DateTimeOffset.Now;
				provider.Status = "Authenticated";
			}
			else
			{
				provider.Status = "Error: " + await response.Content.ReadAsStringAsync();
				_logger.LogError(new Exception(provider.Status), $"Failed to get authentication token for provider {provider.Id}.");
			}
		}
	}
}
