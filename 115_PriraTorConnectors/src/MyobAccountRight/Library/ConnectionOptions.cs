/*
 * Immutable connection settings whose custom equality compares ServiceUrl only by scheme and
 * server, compares Username and CompanyFile case-insensitively and the secrets case-sensitively,
 * and treats null strings as empty. GetHashCode uses the same per-field comparers, so options that
 * are equal also hash the same.
 */
using System;  // UriComponents

using PriraTor.Connectors.MyobAccountRight.Utils;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.MyobAccountRight.Library;

/// <summary>
/// Holds connection parameters for the MYOB AccountRight SDK.
/// </summary>
public sealed record ConnectionOptions
{
    public bool IsCloudServer { get; init; }
    public string ServiceUrl { get; init; }
    public string Username { get; init; }
    public string Password { get; init; }
    public string CompanyFile { get; init; }
    public string DeveloperKey { get; init; }
    public string DeveloperSecret { get; init; }
    public string RedirectUri { get; init; }
    public OAuth2GrantTypes GrantType { get; init; }

    /// <summary>
    /// This replaces the record's generated member-by-member equality. For example, a null Username
    /// equals an empty one, and service URLs that differ only in path compare equal.
    /// </summary>
    public bool Equals( ConnectionOptions other )
    {
        if ( other is null )
        {
            return false;
        }

        var x = this;
        var y = other;

        var uri_comparer = new UriComparer( UriComponents.SchemeAndServer, StringComparison.CurrentCultureIgnoreCase );

        return x.IsCloudServer == y.IsCloudServer
               && x.GrantType == y.GrantType
               && uri_comparer.Equals( x.ServiceUrl, y.ServiceUrl )  // ignore path, as we just need to connect to server
               && StringComparer.CurrentCultureIgnoreCase.Equals( x.Username ?? string.Empty, y.Username ?? string.Empty )
               && StringComparer.CurrentCulture.Equals( x.Password ?? string.Empty, y.Password ?? string.Empty )
               && StringComparer.CurrentCultureIgnoreCase.Equals( x.CompanyFile ?? string.Empty, y.CompanyFile ?? string.Empty )
               && StringComparer.CurrentCulture.Equals( x.DeveloperKey ?? string.Empty, y.DeveloperKey ?? string.Empty )
               && StringComparer.CurrentCulture.Equals( x.DeveloperSecret ?? string.Empty, y.DeveloperSecret ?? string.Empty )
               && StringComparer.CurrentCulture.Equals( x.RedirectUri ?? string.Empty, y.RedirectUri ?? string.Empty );
    }

    /// <summary>
    /// Hash code consistent with <see cref="Equals(ConnectionOptions)"/>. ServiceUrl is left out,
    /// since it is compared only by scheme and server.
    /// </summary>
    public override int GetHashCode()
    {
        // Each string is hashed with the comparer its field uses in Equals. For example, options
        // differing only in Username case give equal hashes, just as Equals treats them as equal.
        return HashCode.Combine(
            IsCloudServer,
            GrantType,
            StringComparer.CurrentCultureIgnoreCase.GetHashCode( Username ?? string.Empty ),
            StringComparer.CurrentCulture.GetHashCode( Password ?? string.Empty ),
            StringComparer.CurrentCultureIgnoreCase.GetHashCode( CompanyFile ?? string.Empty ),
            StringComparer.CurrentCulture.GetHashCode( DeveloperKey ?? string.Empty ),
            StringComparer.CurrentCulture.GetHashCode( DeveloperSecret ?? string.Empty ),
            StringComparer.CurrentCulture.GetHashCode( RedirectUri ?? string.Empty ) );
    }
}
