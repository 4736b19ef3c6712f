// Stand-in for the VelviNix Financials client library's message handlers (not served): the base handler that signs
// each request to the Financials web API, and its Basic (user ID and password) form. 096 derives its OAuth handler.
using System.Net.Http.Headers;
using System.Text;

namespace VelviNix.FinancialsApis.MessageHandlers
{
    /// <summary>Signs each request; the inner handler sends it over HTTP.</summary>
    public abstract class AuthenticationHandler : DelegatingHandler
    {
        protected AuthenticationHandler()
            : base(new HttpClientHandler())
        {
        }
    }

    /// <summary>Sends the user ID and password as a Basic authorisation header.</summary>
    public class BasicAuthenticationHandler : AuthenticationHandler
    {
        public string? Username { get; set; }

        public string? Password { get; set; }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Basic",
                Convert.ToBase64String(Encoding.UTF8.GetBytes($"{Username}:{Password}")));
            return base.SendAsync(request, cancellationToken);
        }
    }
}
