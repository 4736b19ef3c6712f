/*
 * Wraps an HttpClient for a JSON web API whose requests pass through a handler chain of API-key
 * authentication, request logging and a certificate-checking HttpClientHandler. Each verb method
 * builds an HttpRequestMessage with a path resolved against BaseAddress and sends it through
 * SendAsync. Non-success responses are turned into an ApiException by ThrowErrorIfNotSuccessful,
 * and bodies are read with Newtonsoft.Json using the shared SerialiserSettings. Disposing the
 * instance disposes the HttpClient.
 */
using System;
using System.Security.Authentication;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using PriraTor.Connectors.IxmeVex.ApiClients.MessageHandlers;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using PriraTor.Connectors.IxmeVex;

namespace PriraTor.Connectors.IxmeVex.ApiClients
{
	
	public class JsonHttpClient : IDisposable
	{
		private readonly HttpClient _httpClient;
		public Uri BaseAddress { get; }
		public ILogger Logger { get; }
		public JsonSerializerSettings SerialiserSettings { get; }
		public bool IsDisposed { get; private set; }

		public JsonHttpClient(ILogger logger, ConnectionSettings connection_settings)
		{
			// The argument name reported here is "ServiceUrl", since nameof keeps only the last
			// member name.
			BaseAddress = connection_settings.ServiceUrl ?? throw new ArgumentNullException(nameof(connection_settings.ServiceUrl));
			Logger = logger ?? throw new ArgumentNullException(nameof(logger));
			// Dates are written in ISO 8601 form and converted to local time on read; the
			// converter writes enums as their unchanged member names and still accepts integer
			// values on read.
			SerialiserSettings = new JsonSerializerSettings
			{
				DateFormatHandling = DateFormatHandling.IsoDateFormat,
				DateTimeZoneHandling = DateTimeZoneHandling.Local,
			};
			SerialiserSettings.Converters.Add(new StringEnumConverter(new Newtonsoft.Json.Serialization.DefaultNamingStrategy(), true));
			// Order matters: each handler becomes the inner handler of the one before it, so
			// authentication runs first, then logging, and the HttpClientHandler does the actual
			// network send.
			var message_handler = CreateMessageHandlerChain(
				new ApiKeyAuthenticationHandler(connection_settings.ClientKey, connection_settings.VendorKey,connection_settings.UserKey),
				new RequestLoggerHandler(logger),
				CreateCoreWebRequestHandler()
				);
			_httpClient = new HttpClient(message_handler) { BaseAddress = BaseAddress };
		}
		/// <summary>
		/// SslProtocols.None lets the operating system choose the TLS version; certificate checks
		/// go to ValidateSslCertificate.
		/// </summary>
		private HttpMessageHandler CreateCoreWebRequestHandler()
		{
			return new HttpClientHandler
			{
				SslProtocols = SslProtocols.None,
				ServerCertificateCustomValidationCallback = ValidateSslCertificate
			};
		}
		/// <summary>
		/// For handlers [a, b, c], Aggregate sets a.InnerHandler = b and b.InnerHandler = c and
		/// returns a. A handler that is not a DelegatingHandler gets no inner handler, so it
		/// belongs last. An empty array makes First throw.
		/// </summary>
		private HttpMessageHandler CreateMessageHandlerChain(params HttpMessageHandler[] message_handlers)
		{
			message_handlers.Aggregate((HttpMessageHandler)null, (previous, current) => 
			{
				if (previous is DelegatingHandler previous_delegating_handler)
				{
					previous_delegating_handler.InnerHandler = current;
				}
				return current;
			});
			return message_handlers.First();
		}
		/// <summary>
		/// The body is read before throwing so that the warning log carries the server's error
		/// text; the exception itself holds only the status code and reason phrase.
		/// </summary>
		public async Task ThrowErrorIfNotSuccessful(HttpResponseMessage response)
		{
			if (response.IsSuccessStatusCode) return;
			var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
			DeserialiseErrorResponse(content);
			Logger.Log(LogLevel.Warning, $"{nameof(JsonHttpClient)}: Request was unsuccessful. StatusCode={response.StatusCode} Content='{content}'");
			throw new ApiException(response.StatusCode, response.ReasonPhrase);
		}
		/// <summary>
		/// Takes the object under a top-level "error" property if there is one, else the whole
		/// object. Unparseable content, or an "error" value that is not an object, ends in the
		/// catch and yields null.
		/// </summary>
		private static dynamic DeserialiseErrorResponse(string content)
		{
			try
			{
				var json = JObject.Parse(content);
				var error = json.Property("error");
				if (error != null)
				{
					json = error.Value as JObject;
				}
				var value = json.ToObject<dynamic>();
				var message = json.Property("message");
				return value;
			}
			catch {}
			return null;
		}
		public async Task<TResponse> GetAsync<TResponse>(string path)
		{
			var request = new HttpRequestMessage { RequestUri = new Uri(BaseAddress, path), Method = HttpMethod.Get };
			request.Headers.Accept.Clear();
			request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
			var response = await SendAsync(request).ConfigureAwait(false);
			await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);
			return JsonConvert.DeserializeObject<TResponse>(await response.Content.ReadAsStringAsync().ConfigureAwait(false), SerialiserSettings);
		}
		/// <summary>
		/// Unlike the other senders, this does not check the status code, so the caller must
		/// inspect the returned response.
		/// </summary>
		public async Task<HttpResponseMessage> PostRawAsync(string path, HttpContent request_content)
		{
			var request = new HttpRequestMessage { RequestUri = new Uri(BaseAddress, path), Method = HttpMethod.Post, Content = request_content };
			request.Headers.Accept.Clear();
			request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
			return await SendAsync(request).ConfigureAwait(false);
		}
		public async Task<TResponse> PostAsync<TResponse>(string path, HttpContent request_content)
		{
			var request = new HttpRequestMessage { RequestUri = new Uri(BaseAddress, path), Method = HttpMethod.Post, Content = request_content };
			request.Headers.Accept.Clear();
			request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
			var response = await SendAsync(request).ConfigureAwait(false);
			await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);
			return JsonConvert.DeserializeObject<TResponse>(await response.Content.ReadAsStringAsync().ConfigureAwait(false),SerialiserSettings);
		}
		/// <summary>
		/// The body is serialised with SerialiserSettings and sent as UTF-8 without a byte-order
		/// mark.
		/// </summary>
		public Task<TResponse> PostAsync<TRequest, TResponse>(string path, TRequest request)
		{
			var request_content = new StringContent(JsonConvert.SerializeObject(request,SerialiserSettings), new UTF8Encoding(false), "application/json");
			return PostAsync<TResponse>(path, request_content);
		}
		public async Task<TResponse> PutAsync<TResponse>(string path, HttpContent request_content)
		{
			var request = new HttpRequestMessage { RequestUri = new Uri(BaseAddress, path), Method = HttpMethod.Put, Content = request_content };
			request.Headers.Accept.Clear();
			request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
			var response = await SendAsync(request).ConfigureAwait(false);
			await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);
			return JsonConvert.DeserializeObject<TResponse>(await response.Content.ReadAsStringAsync().ConfigureAwait(false), SerialiserSettings);
		}
		public Task<TResponse> PutAsync<TRequest, TResponse>(string path, TRequest request)
		{
			var request_content = new StringContent(JsonConvert.SerializeObject(request,SerialiserSettings), new UTF8Encoding(false), "application/json");
			return PutAsync<TResponse>(path, request_content);
		}
		/// <summary>
		/// Returns true or throws; it never returns false.
		/// </summary>
		public async Task<bool> DeleteAsync(string path)
		{
			var request = new HttpRequestMessage { RequestUri = new Uri(BaseAddress, path), Method = HttpMethod.Delete};
			request.Headers.Accept.Clear();
			request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
			var response = await SendAsync(request).ConfigureAwait(false);
			await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);
			return true;
		}
		public async Task<TResponse> PatchAsync<TResponse>(string path, HttpContent request_content)
		{
			// HttpMethod has no Patch member on every target, so the verb is built from its name.
			var request = new HttpRequestMessage { RequestUri = new Uri(BaseAddress,path), Method = new HttpMethod("PATCH"), Content = request_content };
			request.Headers.Accept.Clear();
			request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
			var response = await SendAsync(request).ConfigureAwait(false);
			await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);
			return JsonConvert.DeserializeObject<TResponse>(await response.Content.ReadAsStringAsync().ConfigureAwait(false), SerialiserSettings);
		}
		public Task<TResponse> PatchAsync<TRequest, TResponse>(string path, TRequest request)
		{
			var request_content = new StringContent(JsonConvert.SerializeObject(request,SerialiserSettings), new UTF8Encoding(false), "application/json");
			return PatchAsync<TResponse>(path, request_content);
		}
		/// <summary>
		/// No Accept header is set, so any content type is taken. The caller reads and disposes the
		/// returned stream.
		/// </summary>
		public async Task<Stream> GetStreamAsync(string path)
		{
			var request = new HttpRequestMessage { RequestUri = new Uri(BaseAddress, path), Method = HttpMethod.Get};
			var response = await SendAsync(request).ConfigureAwait(false);
			await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);
			return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
		}
		/// <summary>
		/// Every request method ends here, so all traffic passes through the handler chain built in
		/// the constructor.
		/// </summary>
		public Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellation_token = default(System.Threading.CancellationToken))
		{
			return _httpClient.SendAsync(request, cancellation_token);
		}
		/// <summary>
		/// Only a certificate with no policy errors is accepted. Any error is logged and rejected,
		/// which makes the request fail.
		/// </summary>
		private bool ValidateSslCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors ssl_policy_errors)
		{
			if (ssl_policy_errors == SslPolicyErrors.None) return true;
			Logger.Log(LogLevel.Warning, $"SSL certificate validation failed: Error={ssl_policy_errors} Certificate={certificate?.ToString(false)}");
			return false;
		}
		/// <summary>
		/// The IsDisposed guard makes repeated calls harmless. Disposing the HttpClient also
		/// disposes the handler chain it was given.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!IsDisposed)
			{
				if (disposing)
				{
					_httpClient?.Dispose();
				}
				IsDisposed = true;
			}
		}
		public void Dispose()
		{
			Dispose(true);
		}
	}
}
