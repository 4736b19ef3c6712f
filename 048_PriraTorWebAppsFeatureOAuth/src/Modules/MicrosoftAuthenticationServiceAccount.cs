/*
 * Gets an app-only Microsoft Graph token through the client credentials grant, using the client
 * id, encrypted secret and tenant from the application's cached authentication settings. No user
 * grant is involved: RefreshToken just repeats GetToken. setToken writes the access token, a
 * shortened duration and Status onto the provider.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.OAuth;
using PriraTor.WebApps.Encryption;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Feature.OAuth.Modules
{
	public class MicrosoftAuthenticationServiceAccount : IOAuthModule
	{
		private readonly SettingsManager _settingsManager;
		private readonly ILogger<MicrosoftAuthenticationServiceAccount> _logger;
		private readonly IEncryptionHelper _encryption;

		public string type { get; } = "microsoft";

		public MicrosoftAuthenticationServiceAccount(SettingsManager settingsManager, IEncryptionHelper encryption, ILogger<MicrosoftAuthenticationServiceAccount> logger)
		{
			_settingsManager = settingsManager;
			_encryption = encryption;
			_logger = logger;
		}

		public async Task<OAuthProvider> CreateProvider(Guid id, string code, string callbackUrl,
			IDictionary<string, string> additionalValues = null)
		{
			// The code goes into RefreshToken only so that QueryProvider sees an empty AccessToken
			// next to a non-empty RefreshToken and calls GetToken; the grant never sends it.
			return new MicrosoftProvider()
			{
				Id = id,
				TokenDuration = 2400,
				ProviderType = type,
				Status = "Pending Authentication",
				CallbackUrl = callbackUrl,
				RefreshToken = code
			};
		}

		public Task UpdateProvider(OAuthProvider provider, string code, IDictionary<string, string> additionalValues = null)
		{
			// OAuthService.CreateProvider calls this when the id already exists, so registering an
			// existing provider of this type again throws.
			throw new NotSupportedException("Updating this provider is not supported.");
		}

		public async Task GetToken(OAuthProvider provider)
		{
			var azureAdOptions = _settingsManager.Cached.AuthenticationSettings;

			var secret = _encryption.Decrypt(azureAdOptions.OpenIdSecret);
			var tenantUrl = "https://login.microsoftonline.com/" + azureAdOptions.OpenIdTenant + "/oauth2/v2.0/token";

			// Both values are escaped with Uri.EscapeDataString, and a null client id or decrypted
			// secret is sent as an empty value so the form stays intact.
			var parameters = $"client_id={Uri.EscapeDataString(azureAdOptions.OpenIdClient ?? string.Empty)}&client_secret={Uri.EscapeDataString(secret ?? string.Empty)}&grant_type=client_credentials";
			parameters += "&scope=https://graph.microsoft.com/.default";

			using (var client = new HttpClient())
			{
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
				// For expires_in 3599 this stores 3299 seconds. A missing access_token or
				// expires_in, or a non-integer expires_in, throws instead of setting an Error
				// status.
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
