/*
 * Uses the Blackbaud SKY token endpoint to exchange an authorization code for access and refresh
 * tokens, and to renew them later. CreateProvider and UpdateProvider keep the incoming code in
 * RefreshToken. GetToken posts that code as an authorization_code grant, and RefreshToken posts
 * the stored value as a refresh_token grant; each retries once on a non-success status. Both then
 * pass the response to setToken, which writes the tokens, duration and Status onto the provider
 * object that OAuthService.QueryProvider saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.OAuth;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Feature.OAuth.Modules
{
	public class Blackbaud : IOAuthModule
	{
		private readonly SettingsManager _settingsManager;
		private readonly ILogger<Blackbaud> _logger;

		/// <summary>
		/// Joined as id:secret, then UTF-8 and Base64 encoded into the HTTP Basic Authorization
		/// header of both token requests.
		/// </summary>
		private readonly string _applicationId = "YOUR_BLACKBAUD_APPLICATION_ID";
		private readonly string _secret = "YOUR_BLACKBAUD_APPLICATION_SECRET";

		public string type { get; } = "blackbaud";

		public Blackbaud(SettingsManager settingsManager, ILogger<Blackbaud> logger)
		{
			_settingsManager = settingsManager;
			_logger = logger;
		}

		public async Task<OAuthProvider> CreateProvider(Guid id, string code, string callbackUrl,
			IDictionary<string, string> additionalValues = null)
		{
			_logger.LogInformation($"created blackbaud oauth provider with id {id}");

			// The code sits in RefreshToken while AccessToken stays empty, so the next
			// QueryProvider call takes its GetToken branch.
			return new BlackbaudProvider()
			{
				Id = id,
				TokenDuration = 2400,
				ProviderType = type,
				Status = "Pending Authentication",
				CallbackUrl = callbackUrl,
				RefreshToken = code
			};
		}

		public async Task UpdateProvider(OAuthProvider provider, string code, IDictionary<string, string> additionalValues = null)
		{
			provider.RefreshToken = code;
		}

		public async Task GetToken(OAuthProvider provider)
		{
			// The provider must be a BlackbaudProvider; any other type makes the cast null, and
			// reading CallbackUrl below then throws NullReferenceException.
			var blackbaudProvider = provider as BlackbaudProvider;

			var paymentInstance = getPaymentInstance(provider);

			// Throws before any request when no cached payment instance has a setting whose first
			// value equals this provider's id.
			if (paymentInstance == null)
				throw new KeyNotFoundException("Unable to find payment entity");


			using (HttpClient httpClient = new HttpClient())
			{
				httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/x-www-form-urlencoded"));
				httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", "Basic " + Base64Encode($"{_applicationId}:{_secret}"));

				// RefreshToken still holds the authorization code here, and redirect_uri has to
				// repeat the callback URL the code was issued for.
				var body = new Dictionary<string, string>()
				{
					{ "code", provider.RefreshToken },
					{"grant_type", "authorization_code"},
					{"redirect_uri", blackbaudProvider.CallbackUrl}
				};

				_logger.LogInformation($"getting blackbaud oauth provider token for id {provider.Id}");

				var response = await httpClient.PostAsync("https://oauth2.sky.blackbaud.com/token", new FormUrlEncodedContent(body));


				//retry on failed, seems to fail one the first call for some reason
				if (!response.IsSuccessStatusCode)
                {
					_logger.LogWarning($"Unable to get new authentication token for provider {provider.Id}");

					response = await httpClient.PostAsync("https://oauth2.sky.blackbaud.com/token", new FormUrlEncodedContent(body));
				}

				// The second response is used whether it succeeded or not; setToken records a
				// failure as an Error status instead of throwing.
				await setToken(blackbaudProvider, response);
			}
		}

		public async Task RefreshToken(OAuthProvider provider)
		{
			var blackbaudProvider = provider as BlackbaudProvider;

			var paymentInstance = getPaymentInstance(provider);

			if (paymentInstance == null)
				throw new KeyNotFoundException("Unable to find payment entity");

			using (HttpClient httpClient = new HttpClient())
			{
				httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/x-www-form-urlencoded"));
				httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", "Basic " + Base64Encode($"{_applicationId}:{_secret}"));

				var body = new Dictionary<string, string>()
				{
					{ "refresh_token", provider.RefreshToken },
					{"grant_type", "refresh_token"},
				};

				var response = await httpClient.PostAsync("https://oauth2.sky.blackbaud.com/token", new FormUrlEncodedContent(body));

				//retry on failed, seems to fail one the first call for some reason
				if (!response.IsSuccessStatusCode)
				{
					response = await httpClient.PostAsync("https://oauth2.sky.blackbaud.com/token", new FormUrlEncodedContent(body));
				}

				await setToken(blackbaudProvider, response);
			}
		}

		private async Task setToken(BlackbaudProvider provider, HttpResponseMessage response)
		{
			if (response.IsSuccessStatusCode)
			{
				var responseContent = await response.Content.ReadAsStringAsync();

				// A numeric expires_in such as 3600 arrives as the string "3600". A response
				// without access_token, refresh_token or expires_in throws KeyNotFoundException
				// here.
				var parsedResponseContent = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseContent);
                
				provider.AccessToken = parsedResponseContent["access_token"];
				provider.RefreshToken = parsedResponseContent["refresh_token"];
				provider.LastUpdated = DateTimeOffset.Now;
				
				if(int.TryParse(parsedResponseContent["expires_in"], out var expires_in))
                {
					// For expires_in 3600 this stores 3300, so QueryProvider refreshes 55 minutes
					// after LastUpdated. A non-integer expires_in keeps the previous duration.
					provider.TokenDuration = expires_in - 300; //reduce by 5 min to aid database lookup delay
				}

				provider.Status = "Authenticated";
			}
			else
			{
				provider.Status = "Error: " + await response.Content.ReadAsStringAsync();

				_logger.LogError(new Exception(provider.Status), $"Failed to get authentication token for provider {provider.Id}.");
            }

		}

		/// <summary>
		/// Compares the provider id in Guid.ToString's default lowercase hyphenated form and
		/// returns null when nothing matches.
		/// </summary>
		private PaymentProviderInstance getPaymentInstance(OAuthProvider provider)
		{
			var part = _settingsManager.Cached.Payments.Instances.Where(y => y.Settings.Any(s => s.Values.FirstOrDefault() == provider.Id.ToString())).FirstOrDefault();
			return part;
		}

		private string Base64Encode(string plainText)
		{
			var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
			return Convert.ToBase64String(plainTextBytes);
		}
	}
}
