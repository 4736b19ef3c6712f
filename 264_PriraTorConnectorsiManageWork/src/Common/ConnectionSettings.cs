/*
 * Holds the settings for one connection to the service as an immutable record: address, connector
 * version option, identifiers, OAuth2 client details and grant type, access level and SSL
 * handling.
 */
using static PriraTor.Connectors.iManageWork.Library.ConnectorVersions;
using PriraTor.iManageWork.RestApi.Authentication;
using PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2;

namespace PriraTor.Connectors.iManageWork.Common;

/// <summary>
/// Properties are init-only, so a change needs a copy made with a `with` expression; equality
/// compares values.
/// </summary>
internal record ConnectionSettings
{
    public Uri?                           ServiceUrl                { get; init; }
    /// <summary>
    /// `Options` comes from `ConnectorVersions` through the `using static` import. If it is not
    /// set, it holds the enum's default value.
    /// </summary>
    public Options                        ConnectorVersion          { get; init; }
    public string?                        CustomerId                { get; init; }
    public string?                        LibraryId                 { get; init; }
    public string?                        ClientId                  { get; init; }
    public string?                        ClientSecret              { get; init; }
    public Uri?                           RedirectUri               { get; init; }
    public OAuth2GrantTypes               GrantType                 { get; init; }
    /// <summary>
    /// Being `required`, this must be set in every object initializer, or the code does not
    /// compile.
    /// </summary>
    public required AccessLevels          AccessLevel               { get; init; }
    public required bool                  IgnoreSslCertificateErrors { get; init; }
}
