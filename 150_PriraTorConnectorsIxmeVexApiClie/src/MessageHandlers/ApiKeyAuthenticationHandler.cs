/*
 * An HTTP pipeline handler that sets three API key headers on every outgoing request, using the
 * values given to its constructor, before passing the request to the inner handler. Each header is
 * removed from the request first, so a configured key replaces any value the caller set rather
 * than adding to it.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.MessageHandlers {
	using System.Net.Http;
	using System.Threading;
	using System.Threading.Tasks;
	
	public class ApiKeyAuthenticationHandler : DelegatingHandler {
		
		private const string CLIENT_KEY_HEADER = "client-key";
		
		private const string VENDOR_KEY_HEADER = "vendor-key";
		
		private const string USER_KEY_HEADER = "user-key";
		
		public string ClientKey {
			get;
		}
		
		public string VendorKey {
			get;
		}
		
		public string UserKey {
			get;
		}
		
		public ApiKeyAuthenticationHandler(string client_key, string vendor_key, string user_key) {
			this.ClientKey = client_key;
			this.VendorKey = vendor_key;
			this.UserKey = user_key;
		}
		
		protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token) {
			if (request.Headers.Contains(CLIENT_KEY_HEADER)) {
				request.Headers.Remove(CLIENT_KEY_HEADER);
			}
			// Removal runs even when the key is null or empty, so an empty key leaves the request
			// without that header.
			if (!string.IsNullOrEmpty(this.ClientKey)) {
				// TryAddWithoutValidation skips header format parsing, and its result is not
				// checked.
				request.Headers.TryAddWithoutValidation(CLIENT_KEY_HEADER, this.ClientKey);
			}
			if (request.Headers.Contains(VENDOR_KEY_HEADER)) {
				request.Headers.Remove(VENDOR_KEY_HEADER);
			}
			if (!string.IsNullOrEmpty(this.VendorKey)) {
				request.Headers.TryAddWithoutValidation(VENDOR_KEY_HEADER, this.VendorKey);
			}
			if (request.Headers.Contains(USER_KEY_HEADER)) {
				request.Headers.Remove(USER_KEY_HEADER);
			}
			if (!string.IsNullOrEmpty(this.UserKey)) {
				request.Headers.TryAddWithoutValidation(USER_KEY_HEADER, this.UserKey);
			}
			return await base.SendAsync(request, cancellation_token).ConfigureAwait(false);
		}
	}
}
