/*
 * Runs Microsoft identity platform token requests for a configured Graph external connection. The
 * tenant, client id, encrypted secret and grant type come from the cached connection that the
 * provider's ExternalConnectionId selects. For authorization_code, UpdateProvider stores the
 * user's code, GetToken exchanges it, and RefreshToken later uses the returned refresh token. For
 * client_credentials, RefreshToken can run without any code. setToken records the tokens, duration
 * and status, and copies the access token's upn claim into ProviderIdentifier.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Administration.Infrastructure.Models.OAuth;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Feature.OAuth.Modules
{
	public class MicrosoftCustom : IOAuthModule
	{
		private readonly SettingsManager _settingsManager;
		private readonly ILogger<MicrosoftCustom> _logger;
		private readonly IEncryptionHelper _encryption;

		public string type { get; } = "microsoftCustom";

		public MicrosoftCustom(SettingsManager settingsManager, IEncryptionHelper encryption, ILogger<MicrosoftCustom> logger)
		{
			_settingsManager = settingsManager;
			_encryption = encryption;
			_logger = logger;
		}

		public async Task<OAuthProvider> CreateProvider(Guid id, string code, string callbackUrl,
			IDictionary<string, string> additionalValues = null)
		{
			return new MicrosoftCustomProvider()
			{
				Id = id,
				TokenDuration = 2400,
				ProviderType = type,
				Status = "Pending Authentication",
				CallbackUrl = callbackUrl,
				ExternalConnectionId = Guid.Parse(additionalValues["externalConnectionId"])
			};
		}

		public Task UpdateProvider(OAuthProvider provider, string code, IDictionary<string, string> additionalValues = null)
		{
			provider.RefreshToken = code;
			// Clearing AccessToken makes the next QueryProvider call take its GetToken branch and
			// exchange the new code.
			provider.AccessToken = null;

			return Task.CompletedTask;
		}

		private MicrosoftGraphExternalConnection getExternalConnection(MicrosoftCustomProvider provider)
		{
			// Cast runs after the id filter, so only the matching connection is cast; it throws
			// InvalidCastException when that connection is not a MicrosoftGraphExternalConnection.
			var eternalConnection = _settingsManager.Cached.ExternalConnections.Where(y => y.Id == provider.ExternalConnectionId).Cast<MicrosoftGraphExternalConnection>().FirstOrDefault();

			return eternalConnection;
        }

		public async Task GetToken(OAuthProvider provider)
		{
			// Returns without a request, leaving Status unchanged, when no code is stored or the
			// connection no longer exists.
			if (string.IsNullOrEmpty(provider.RefreshToken))
				return;

            var microsoftProvider = provider as MicrosoftCustomProvider;

			var externalConnection = getExternalConnection(microsoftProvider);

			if (externalConnection == null)
				return;


			var secret = _encryption.Decrypt(externalConnection.Secret);
			var tenantUrl = "https://login.microsoftonline.com/" + externalConnection.TenantId + "/oauth2/v2.0/token";

			var parameters = $"client_id={externalConnection.ClientId}&client_secret={HttpUtility.UrlEncode(secret)}&grant_type={externalConnection.GrantType}&redirect_uri={HttpUtility.UrlEncode(provider.CallbackUrl)}";


			// offline_access asks the endpoint to issue a refresh token along with the access
			// token.
			parameters += "&scope=https://graph.microsoft.com/.default%20offline_access";


			// Only the authorization_code grant carries the stored code; a client_credentials
			// request needs none.
			if (externalConnection.GrantType == "authorization_code")
			{
				parameters += $"&code=" + provider.RefreshToken;				
			}

			using (var client = new HttpClient())
			{
				var response = await client.PostAsync(tenantUrl, new StringContent(parameters, Encoding.UTF8, "application/x-www-form-urlencoded"));

				await setToken(provider, response);
			}
		}

		public async Task RefreshToken(OAuthProvider provider)
		{
			var microsoftProvider = provider as MicrosoftCustomProvider;

			var externalConnection = getExternalConnection(microsoftProvider);

			if (externalConnection == null)
				return;

			// A client_credentials connection can refresh with nothing stored, while
			// authorization_code needs the refresh token saved by an earlier setToken.
			if (string.IsNullOrEmpty(provider.RefreshToken) && externalConnection.GrantType != "client_credentials")
				return;

			var secret = _encryption.Decrypt(externalConnection.Secret);
			var tenantUrl = "https://login.microsoftonline.com/" + externalConnection.TenantId + "/oauth2/v2.0/token";

			var parameters = $"client_id={externalConnection.ClientId}&client_secret={HttpUtility.UrlEncode(secret)}&redirect_uri={HttpUtility.UrlEncode(provider.CallbackUrl)}";

			parameters += "&scope=https://graph.microsoft.com/.default%20offline_access";


			// Any other grant type adds no grant_type parameter at all.
			switch (externalConnection.GrantType)
			{
				case "client_credentials":
					parameters += $"&grant_type=client_credentials";
					break;

				case "authorization_code":
					parameters += $"&grant_type=refresh_token";
					parameters += $"&refresh_token=" + provider.RefreshToken;					
					break;
			}

			using (var client = new HttpClient())
			{
				var response = await client.PostAsync(tenantUrl, new StringContent(parameters, Encoding.UTF8, "application/x-www-form-urlencoded"));

				await setToken(provider, response);
			}

		}

		private async Task setToken(OAuthProvider provider, HttpResponseMessage response)
		{
			if (response.IsSuccessStatusCode)
			{
				var responseContent = await response.Content.ReadAsStringAsync();

				var parsedResponseContent = JObject.Parse(responseContent);

				provider.AccessToken = parsedResponseContent["access_token"].ToString();

				// When the response omits refresh_token, the one already stored is kept for the
				// next refresh.
				var refreshToken = parsedResponseContent["refresh_token"]?.ToString();

				if(refreshToken.IsNotNullOrEmpty())
                {
					provider.RefreshToken = refreshToken;
				}

				// For expires_in 3600 this stores 3300 seconds.
				provider.TokenDuration = int.Parse(parsedResponseContent["expires_in"].ToString()) - 300; //reduce by 5 min to aid database lookup delay
				provider.LastUpdated = DateTimeOffset.Now;
				provider.Status = "Authenticated";

                if (!string.IsNullOrEmpty(provider.AccessToken))
                {
                    var jwtHandler = new JwtSecurityTokenHandler();
                    // ReadJwtToken only decodes the token without checking its signature, and it
                    // throws if the token is not in JWT form. ProviderIdentifier becomes null when
                    // there is no upn claim.
                    var jwtToken = jwtHandler.ReadJwtToken(provider.AccessToken);

                    provider.ProviderIdentifier = jwtToken.Claims.Where(y => y.Type == "upn").FirstOrDefault()?.Value;
                }
               
			}
			else
			{
				provider.Status = "Error: " + await response.Content.ReadAsStringAsync();
				_logger.LogError(new Exception(provider.Status), $"Failed to get authentication token for provider {provider.Id}.");
            }
		}
	}
}
