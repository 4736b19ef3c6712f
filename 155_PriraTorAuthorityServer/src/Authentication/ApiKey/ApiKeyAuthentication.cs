// Written for the build: the "ApiKey" authentication scheme Startup adds with auth.AddApiKey().
// With an ApiKey in the settings, a request that carries it (header "Authorization: ApiKey <key>",
// as the ApiKey setting describes, or "X-Api-Key: <key>", as the clients send it) is signed in as
// the API user in the built-in ServiceAccount role. Without a configured key the scheme does nothing.
using System.Security.Claims;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using PriraTor.AuthorityServer.Identity;
using PriraTor.AuthorityServer.Settings.Models;

namespace PriraTor.AuthorityServer.Authentication.ApiKey
{
    public class ApiKeyAuthenticationOptions : AuthenticationSchemeOptions
    {
        public const string AuthenticationScheme = "ApiKey";
    }

    public class ApiKeyAuthenticationHandler : AuthenticationHandler<ApiKeyAuthenticationOptions>
    {
        private const string AUTHORIZATION_PREFIX = "ApiKey ";
        private const string API_KEY_HEADER = "X-Api-Key";

        public ApiKeyAuthenticationHandler(IOptionsMonitor<ApiKeyAuthenticationOptions> options, ILoggerFactory logger, UrlEncoder encoder)
            : base(options, logger, encoder)
        {
        }

        protected override Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            var api_key = Context.RequestServices.GetRequiredService<ServerSettings>().ApiKey;
            if (string.IsNullOrEmpty(api_key))
            {
                return Task.FromResult(AuthenticateResult.NoResult());
            }

            string client_key = Request.Headers[API_KEY_HEADER].FirstOrDefault();
            var authorization = Request.Headers.Authorization.FirstOrDefault();
            if (client_key == null && authorization != null && authorization.StartsWith(AUTHORIZATION_PREFIX, StringComparison.OrdinalIgnoreCase))
            {
                client_key = authorization.Substring(AUTHORIZATION_PREFIX.Length).Trim();
            }

            if (client_key == null)
            {
                return Task.FromResult(AuthenticateResult.NoResult());
            }

            if (!string.Equals(client_key, api_key, StringComparison.Ordinal))
            {
                return Task.FromResult(AuthenticateResult.Fail("Invalid Api Key"));
            }

            var identity = new ClaimsIdentity(Scheme.Name);
            identity.AddClaim(new Claim(ClaimTypes.Name, "API User"));
            identity.AddClaim(new Claim(ClaimTypes.Role, BuiltinRoles.ServiceAccount.Name));
            return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), Scheme.Name)));
        }
    }

    public static class ApiKeyExtensions
    {
        public static AuthenticationBuilder AddApiKey(this AuthenticationBuilder builder)
        {
            return builder.AddScheme<ApiKeyAuthenticationOptions, ApiKeyAuthenticationHandler>(ApiKeyAuthenticationOptions.AuthenticationScheme, _ => { });
        }
    }
}
