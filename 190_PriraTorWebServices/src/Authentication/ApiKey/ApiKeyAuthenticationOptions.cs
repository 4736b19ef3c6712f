/*
 * Holds the scheme name and the key that the API key handler expects.
 */
using Microsoft.AspNetCore.Authentication;

namespace PriraTor.WebServices.Authentication.ApiKey;

public sealed class ApiKeyAuthenticationOptions : AuthenticationSchemeOptions
{
	public const string AuthenticationScheme = "ApiKey";

	public string? ApiKey { get; set; }
}
