/*
 * Immutable bundle of resolved connection values that the connector builds from its stored
 * settings and then turns into OAuth2 options and an API client.
 */
using System.Diagnostics.CodeAnalysis;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.NetDocuments.Client;

internal record ConnectionSettings
{
	public required Uri ServiceUrl { get; init; }
	public required string ClientId { get; init; }
	public required string ClientSecret { get; init; }
	public required string DesktopRedirectUri { get; init; }
	public required string RepositoryId { get; init; }
	public required OAuth2GrantTypes GrantType { get; init; }
	public required bool UseOAuthProxyService { get; init; }
}
