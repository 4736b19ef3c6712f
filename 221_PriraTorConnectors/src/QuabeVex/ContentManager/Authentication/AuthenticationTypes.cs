namespace PriraTor.Connectors.QuabeVex.ContentManager.Authentication;

/// <summary>
/// The ways the connector signs in to the Service API.
/// </summary>
internal enum AuthenticationTypes
{
    Basic,
    Windows,
    OpenIdConnect,
}
