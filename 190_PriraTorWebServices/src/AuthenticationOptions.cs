/*
 * Top-level authentication settings. Setting IdentityManagement or a non-empty ServiceApiKey makes
 * the default policy require authentication.
 */
using PriraTor.WebServices.Authentication.IdentityManagement;

namespace PriraTor.WebServices;

public sealed class AuthenticationOptions
{
	public string? AdminPassword { get; set; }

	public IdentityManagementAuthenticationOptions? IdentityManagement { get; init; }

	public string? ServiceApiKey { get; init; }
}
