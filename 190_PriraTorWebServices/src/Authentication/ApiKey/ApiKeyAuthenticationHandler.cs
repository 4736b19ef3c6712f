/*
 * Authenticates requests by comparing the X-Api-Key header with a configured key. On a match it
 * issues a ticket for a fixed service principal named "API User". HandleAuthenticateAsync only
 * wraps this synchronous check. When no key is configured, the scheme reports no result, so other
 * schemes decide.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;


namespace PriraTor.WebServices.Authentication.ApiKey;

internal class ApiKeyAuthenticationHandler : AuthenticationHandler<ApiKeyAuthenticationOptions>
{
    private const string API_KEY_HEADER = "X-Api-Key";

	public ApiKeyAuthenticationHandler(IOptionsMonitor<ApiKeyAuthenticationOptions> options, ILoggerFactory logger, System.Text.Encodings.Web.UrlEncoder encoder)
        : base(options, logger, encoder)
    {
    }

	protected override Task<AuthenticateResult> HandleAuthenticateAsync()
	{
		return Task.FromResult(AuthenticateCore());
	}

    private AuthenticateResult AuthenticateCore()
    {
        // A null or empty key means the scheme is switched off, and NoResult avoids failing every
        // request that reaches it.
        if (string.IsNullOrEmpty(Options.ApiKey))
        {
            return AuthenticateResult.NoResult();
        }

        if (!Context.Request.Headers.TryGetValue(API_KEY_HEADER, out var values))
        {
			return AuthenticateResult.Fail("Missing Api Key");
		}

        // Only the first header value is compared, so a header repeated with several values passes
        // only if its first one matches.
        var client_key = values.FirstOrDefault();

		if (!string.Equals(client_key, Options.ApiKey))
        {
			return AuthenticateResult.Fail("Invalid Api Key");
		}

        return AuthenticateResult.Success(new AuthenticationTicket(GetServiceUser(), Scheme.Name));
    }

    private ClaimsPrincipal GetServiceUser()
    {
        var identity = new ClaimsIdentity(Scheme.Name);

        identity.AddClaims(new[]
        {
	        new Claim(ClaimTypes.Name, "API User")
        });

        return new ClaimsPrincipal(identity);
    }
}
