/*
 * Adds two schemes backed by the same identity provider. JWT bearer validates access tokens on API
 * calls against the fixed Audience. OpenID Connect, under the "EIM" scheme name, runs the
 * interactive authorization code login. Both take Authority from the supplied options. The OIDC
 * client also reads the userinfo endpoint and passes its results to two handlers that copy roles
 * and scopes into the identity.
 */
using PriraTor.WebServices.Authorisation;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;

namespace PriraTor.WebServices.Authentication.IdentityManagement;

public static class IdentityManagementAuthenticationExtensions
{
    public static AuthenticationBuilder AddIdentityManagementAuthentication(
        this AuthenticationBuilder builder,
        IdentityManagementAuthenticationOptions options)
    {
		// The options object is captured by both lambdas and read only when each scheme's options
		// are built.
		builder.AddJwtBearer(JwtBearerDefaults.AuthenticationScheme, (o) => ConfigureJwtBearerOptions(o, options));
		builder.AddOpenIdConnect(IdentityManagementAuthenticationOptions.AuthenticationScheme, o => ConfigureOpenIdConnectOptions(o, options));

        return builder;
    }

	private static void ConfigureJwtBearerOptions(JwtBearerOptions options, IdentityManagementAuthenticationOptions config)
	{
		options.Authority = config.Authority;
		options.Audience  = config.Audience;
	}

    private static void ConfigureOpenIdConnectOptions(OpenIdConnectOptions options, IdentityManagementAuthenticationOptions config)
    {
		options.Authority                   = config.Authority;
		options.ClientId                    = config.ClientId;
		options.ClientSecret                = config.ClientSecret;
		options.GetClaimsFromUserInfoEndpoint = true;
		options.ResponseType                = OpenIdConnectResponseType.Code; // Authorization Code Flow
		options.ResponseMode                = OpenIdConnectResponseMode.Query;

		// Lax lets the correlation and nonce cookies return on the provider's top-level redirect
		// to the callback path, where the handler needs them to match the response to its request.
		options.CorrelationCookie.SameSite    = SameSiteMode.Lax;
		options.NonceCookie.SameSite          = SameSiteMode.Lax;

        // Ask for basic identity scopes including the API scope (both authentication and authorisation uses the same scope, Role must be explicitly requested)
        options.Scope.Clear();
        options.Scope.Add("openid");
        options.Scope.Add("profile");
		options.Scope.Add("role");
        // nameof yields the identifier text "PriraTorServerApi", not the constant's value, so that
        // literal name is the scope requested.
        options.Scope.Add(nameof(ApiResources.PriraTorServerApi));

        // Explicitly map fields from the identity token response into the claims identity.
		options.ClaimActions.MapUniqueJsonKey("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name", "preferred_username");

		options.RequireHttpsMetadata = false;
		// SaveTokens keeps the received tokens in the authentication properties, where GetTokens
		// can read them later.
		options.SaveTokens = true;
		options.CallbackPath = "/signin-oidc"; // Need to register in the identity provider

		// Additional claims need to be added from different fields in the token response
		options.Events = new OpenIdConnectEvents
		{
			OnUserInformationReceived = new UserInformationReceivedHandler().Handle,
			OnTokenValidated          = new TokenValidatedHandler().Handle
		};
	}
}
