/*
 * Defines the options type and a registration helper for an API-key authentication scheme named by
 * DefaultScheme.
 */
using System.Security.Claims;
using System.Text.Encodings.Web;

using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Options;
using System.Security.Cryptography;

namespace PriraTor.WebApps.Web.Authentication.ApiKey;

internal class ApiKeyAuthenticationOptions : AuthenticationSchemeOptions
{
    public const string DefaultScheme = "API Key";
    public string Scheme => DefaultScheme;
    public string AuthenticationType = DefaultScheme;
}

internal static class AuthenticationBuilderExtensions
{
    public static AuthenticationBuilder AddApiKey(this AuthenticationBuilder builder, Action<ApiKeyAuthenticationOptions>? options = null)
    {
        // When no configuration delegate is given, an empty one is passed, so AddScheme always
        // receives a non-null delegate under the DefaultScheme name.
        return builder.AddScheme<ApiKeyAuthenticationOptions, ApiKeyAuthenticationHandler>(ApiKeyAuthenticationOptions.DefaultScheme,
            options ?? (authenticationOptions => { }));
    }
}
