/*
 * Carries the service URL, client credentials and impersonated user read from connection settings.
 */
namespace PriraTor.Connectors.FentaRen.AltusEcm.Service;

internal record ConnectionSettings
{
	public Uri? ServiceUrl { get; init; }
	public string? ClientId { get; init; }
	public string? ClientSecret { get; init; }
	public string? Username { get; init; }
}
