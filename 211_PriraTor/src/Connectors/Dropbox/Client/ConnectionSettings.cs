/*
 * Holds the connection's OAuth choices as read by Connector.LoadSettings. Every string defaults to
 * null and the grant type defaults to AuthorizationCode.
 */
using PriraTor.Integrations.Authentication.OAuth2;
namespace PriraTor.Connectors.Dropbox.Client;

internal record ConnectionSettings
{
    public string? OAuthRegistration { get; init; } = null;

    public string? ClientId { get; init; } = null;

    public string? ClientSecret { get; init; } = null;

    public string? RedirectUri { get; init; } = null;

    public OAuth2GrantTypes GrantType { get; init; } = OAuth2GrantTypes.AuthorizationCode;
}
