/*
 * Result of reading the external cookie. It holds the external principal, the provider name stored
 * in its properties, the provider's subject id and any saved tokens.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;

namespace PriraTor.WebServices.Identity;

public sealed class ExternalLoginInfo
{
	public required ClaimsPrincipal Principal { get; init; }

    public required string LoginProvider { get; init; }

    public required string LoginProviderKey { get; init; }

    public required IEnumerable<AuthenticationToken> AuthenticationTokens { get; init; }

    public required AuthenticationProperties AuthenticationProperties { get; init; }
}
