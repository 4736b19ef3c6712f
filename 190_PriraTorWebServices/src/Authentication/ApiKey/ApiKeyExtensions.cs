/*
 * Registers the handler under the fixed "ApiKey" scheme and stores the given key in its options. A
 * null or empty key makes the handler return no result.
 */
using Microsoft.AspNetCore.Authentication;

namespace PriraTor.WebServices.Authentication.ApiKey;

public static class ApiKeyExtensions
{
    public static AuthenticationBuilder AddApiKey(this AuthenticationBuilder builder, string api_key)
    {
        return builder.AddScheme<ApiKeyAuthenticationOptions, ApiKeyAuthenticationHandler>(ApiKeyAuthenticationOptions.AuthenticationScheme, options =>
        {
            options.ApiKey = api_key;
        });
    }
}
