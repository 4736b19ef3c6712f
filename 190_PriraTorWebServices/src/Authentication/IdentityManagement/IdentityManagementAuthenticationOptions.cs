/*
 * Holds settings for the EIM authentication scheme: a configurable authority and client
 * credentials, a fixed audience, and a token endpoint derived from the authority.
 */
namespace PriraTor.WebServices.Authentication.IdentityManagement;

public class IdentityManagementAuthenticationOptions
{
    public const string AuthenticationScheme = "EIM";

    public string? Authority { get; set; }

    public string  Audience => "https://apis.example/auth/prirator-server";

    /// <summary>
    /// Trailing slashes are trimmed so "x/" and "x" both give "x/connect/token"; a null Authority
    /// yields just "/connect/token", not null.
    /// </summary>
    public string? TokenEndpoint => Authority?.TrimEnd('/') + "/connect/token";

	public string? ClientId { get; set; }

	public string? ClientSecret { get; set; }
}
