using PriraTor.Connectors.iManageWork.Authentication;
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.iManageWork.RestApi.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using System;

namespace PriraTor.Connectors.iManageWork.Common;

/// <summary>
/// Connection settings used to connect to an iManageWork instance
/// </summary>
internal record ConnectionSettings
{
    /// <summary>
    /// The URL of the iManageWork instance
    /// </summary>
    public Uri? ServiceUrl { get; init; }
        
    /// <summary>
    /// The authentication type to use
    /// </summary>
    public AuthenticationTypes.Options AuthenticationType { get; init; }
        
    /// <summary>
    /// The API version to use
    /// </summary>
    public ConnectorVersions.Options ConnectorVersion { get; init; }
        
    /// <summary>
    /// The iManageWork managed cloud customer ID
    /// </summary>
    public string? CustomerId { get; init; }
        
    /// <summary>
    /// The Library ID in iManageWork managed cloud that should be upload to
    /// </summary>
    public string? LibraryId { get; init; }
    
    /// <summary>
    /// The user name we should login to iManageWork as (Username & Password grant only)
    /// </summary>
    public string? UserName { get; init; }
        
    /// <summary>
    /// The password for the username (Username & Password grant only)
    /// </summary>
    public string? Password { get; init; }
        
    /// <summary>
    /// The Application ID/Client ID for the application we've registered with iManageWork
    /// </summary>
    public string? ClientId { get; init; }

    /// <summary>
    /// The Application Secret/Client Secret for the application we've registered with iManageWork
    /// </summary>
    public string? ClientSecret { get; init; }

    /// <summary>
    /// The Application Redirect URI/Callback Uri for the application we've registered with iManageWork.
    /// Authorization Code grant only
    /// </summary>
    public string? RedirectUri { get; init; }
        
    /// <summary>
    /// The OAuth2 grant type to request
    /// </summary>
    public OAuth2GrantTypes GrantType { get; init; }
        
    /// <summary>
    /// The access level refers to whether the operations are carried out as an administrator or user.
    /// </summary>
    public required AccessLevels AccessLevel { get; init; }
}
