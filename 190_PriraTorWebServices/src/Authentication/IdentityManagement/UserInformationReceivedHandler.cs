/*
 * Copies the userinfo response's "role" field into ClaimTypes.Role claims. It accepts either a
 * single value or an array, so both shapes give the same kind of claims.
 */
using System.Security.Claims;
using System.Text.Json;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;

namespace PriraTor.WebServices.Authentication.IdentityManagement;

/// <summary>
/// OAuth/OIDC Provider user info may have additional claims in other fields that need to
/// be added into the identity. This class is to do that.
/// </summary>
internal class UserInformationReceivedHandler
{
	public Task Handle(UserInformationReceivedContext context)
	{
		// With no "role" field the identity is left unchanged.
		if (context.User.RootElement.TryGetProperty("role", out JsonElement e))
		{
			if (context.Principal?.Identity is ClaimsIdentity identity)
			{
				// A single value is read with GetString, which throws for numbers or objects. A
				// JSON null becomes an empty role claim.
				if (e.ValueKind != JsonValueKind.Array)
				{
					identity.AddClaim(new Claim(ClaimTypes.Role, e.GetString() ?? string.Empty));
				}
				else
				{
					foreach (var r in e.EnumerateArray())
					{
						identity.AddClaim(new Claim(ClaimTypes.Role, r.GetString() ?? string.Empty));
					}
				}
			}
		}
		return Task.CompletedTask;
	}
}
