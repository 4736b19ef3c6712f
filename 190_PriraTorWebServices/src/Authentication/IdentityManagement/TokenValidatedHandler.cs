/*
 * Runs after the OIDC token is validated and adds one "scope" claim for each space-separated entry
 * in the protocol message's scope field. For example, "openid role" gives two claims.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;

namespace PriraTor.WebServices.Authentication.IdentityManagement;

/// <summary>
/// OAuth/OIDC Provider tokens may have additional claims in other fields that need to
/// be added into the identity. This class is to do that.
/// </summary>
internal class TokenValidatedHandler
{
	public Task Handle(TokenValidatedContext context)
	{
		// Multiple scope fields need to be mapped into the claims identity
		if (context.Principal?.Identity is ClaimsIdentity identity)
		{
			// A missing message or scope adds nothing. Two spaces in a row yield an empty entry,
			// which becomes an empty scope claim.
			var scopes = context.ProtocolMessage?.Scope?.Split(' ') ?? Array.Empty<string>();

			foreach (var scope in scopes)
			{
				identity.AddClaim(new Claim("scope", scope));
			}
		}
		return Task.CompletedTask;
	}
}
