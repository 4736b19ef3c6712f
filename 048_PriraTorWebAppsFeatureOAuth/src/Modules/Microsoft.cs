/*
 * Creates and maintains OAuth providers holding a Microsoft identity platform access token for
 * Microsoft Graph, obtained with the client-credentials grant. CreateProvider builds a pending
 * provider. GetToken and RefreshToken both post the cached, decrypted application credentials to
 * the tenant's token endpoint. setToken then writes either the token or the error text back onto
 * that same provider object.
 */
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.OAuth;
using PriraTor.WebApps.Encryption;
using Newtonsoft.Json.Linq;
using Serilog;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Feature.OAuth.Modules
{
    public class Microsoft : IOAuthModule
    {
        private readonly SettingsManager _settingsManager;
        private readonly IEncryptionHelper _encryption;
        private readonly ILogger _logger = Log.ForContext<Microsoft>();

        public string type { get; } = "microsoft";

        public Microsoft(SettingsManager settingsManager, IEncryptionHelper encryption)
        {
            _settingsManager = settingsManager;
            _encryption = encryption;
        }

        public async Task<OAuthProvider> CreateProvider(
            System.Guid id,
            string code,
            string callbackUrl,
            IDictionary<string, string> additionalValues = null
        )
        {
            // Nothing here is awaited, so the task completes synchronously. The provider carries
            // no access token until GetToken runs.
            OAuthProvider newProvider = new MicrosoftProvider
            {
                Id = id,
                TokenDuration = 2400, // 40 minutes
                ProviderType = type,
                Status = "Pending Authentication",
                CallbackUrl = callbackUrl
            };
            // The supplied code is stored in RefreshToken, but GetToken never reads it; token
            // requests use only the application credentials from settings.
            newProvider.RefreshToken = code;
            return newProvider;
        }

        public async Task GetToken(OAuthProvider provider)
        {
            var settings = _settingsManager.Cached.AuthenticationSettings;
            string secret = _encryption.Decrypt(settings.OpenIdSecret);
            string authUrl = $"https://login.microsoftonline.com/{settings.OpenIdTenant}/oauth2/v2.0/token";
            // Client id and secret are percent-escaped so characters such as & or = cannot break
            // the form body. A null value becomes an empty parameter.
            string authBody =
                $"client_id={System.Uri.EscapeDataString(settings.OpenIdClient ?? string.Empty)}&client_secret={System.Uri.EscapeDataString(secret ?? string.Empty)}&grant_type=client_credentials" +
                "&scope=https://graph.microsoft.com/.default";
            using HttpClient client = new HttpClient();
            var response = await client.PostAsync(authUrl, new StringContent(authBody, Encoding.UTF8, "application/x-www-form-urlencoded"));
            await setToken(provider, response);
        }

        public async Task RefreshToken(OAuthProvider provider)
        {
            // The client-credentials flow returns no refresh token, so refreshing is simply a new
            // token request.
            await GetToken(provider);
        }

        private async Task setToken(OAuthProvider provider, HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                var ResponseText = await response.Content.ReadAsStringAsync();
                var ResponseJObject = JObject.Parse(ResponseText);
                provider.AccessToken = ResponseJObject["access_token"].ToString();
                // For example, an expires_in of 3599 is stored as a duration of 3299 seconds.
                provider.TokenDuration = int.Parse(ResponseJObject["expires_in"].ToString()) - 300; // 5 minutes less than expiry
                provider.LastUpdated = System.DateTimeOffset.Now;
                provider.Status = "Authenticated";
            }
            else
            {
                var responseText = await response.Content.ReadAsStringAsync();
                // On failure the response body becomes the status, and the previous AccessToken,
                // TokenDuration and LastUpdated are left unchanged.
                provider.Status = $"Error: {responseText}";
                _logger.Error(new System.Exception(provider.Status), $"Failed to get authentication token for provider {provider.Id}.");
            }
        }
    }
}
