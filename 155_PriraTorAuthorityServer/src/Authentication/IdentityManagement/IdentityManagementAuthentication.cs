// Written for the build: with [IdentityManagement] Enabled in Authority.cfg, Startup adds sign-in
// through an external OpenID Connect identity provider (Authority, ClientId, ClientSecret from the
// settings).
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;
using Microsoft.AspNetCore.Identity;
using PriraTor.AuthorityServer.Settings.Models;

namespace PriraTor.AuthorityServer.Authentication.IdentityManagement
{
    public static class IdentityManagementAuthenticationExtensions
    {
        public static AuthenticationBuilder AddIdentityManagement(this AuthenticationBuilder builder, IdentityManagementSettings settings)
        {
            return builder.AddOpenIdConnect(OpenIdConnectDefaults.AuthenticationScheme, options =>
            {
                options.Authority = settings.Authority;
                options.ClientId = settings.ClientId;
                options.ClientSecret = settings.ClientSecret;
                options.ResponseType = "code";
                options.SaveTokens = true;
                options.SignInScheme = IdentityConstants.ExternalScheme;
            });
        }
    }
}
