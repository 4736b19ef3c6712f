/*
 * Delegating handler that adds a Basic Authorization header to every request after encrypting the
 * username and the password separately with the fixed DES key.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace PriraTor.Connectors.ZalsaRen.Affinity.ApiClients.MessageHandlers
{
    public class AuthorisationHandler : DelegatingHandler
    {
        /// <summary>
        /// Passed to DESEncrypt as the key, so its UTF-8 form must stay eight bytes long.
        /// </summary>
        private static string AFFINITY_CODE = "Affinity";
        private readonly string _username;
        private readonly string _password;

        public AuthorisationHandler(string username, string password)
        {
            _username = username;
            _password = password;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
        {
            // The header is regenerated on every send because nothing is cached between requests.
            AuthenticationHeaderValue auth_header_value = GenerateAuthenticationHeader();

            request.Headers.Add("Authorization", auth_header_value.ToString());

            return base.SendAsync(request, cancellation_token);
        }

        private AuthenticationHeaderValue GenerateAuthenticationHeader()
        {
            string encrypted_username = AffinityEncryption.DESEncrypt(_username, AFFINITY_CODE);
            string encrypted_password = AffinityEncryption.DESEncrypt(_password, AFFINITY_CODE);

            // Each DESEncrypt result is 16 hex digits, so "user:pass" here is 33 ASCII bytes,
            // which become 44 Base64 characters.
            var plain_text = Encoding.ASCII.GetBytes(encrypted_username + ":" + encrypted_password);

            return new AuthenticationHeaderValue("Basic", Convert.ToBase64String(plain_text));
        }
    }
}
