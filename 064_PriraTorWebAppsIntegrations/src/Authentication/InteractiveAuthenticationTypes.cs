namespace PriraTor.WebApps.Integrations.Authentication;

/// <summary>
/// Represents the type of interactive authorisation used by the client.
/// </summary>
public enum InteractiveAuthenticationTypes
{
    /// <summary>
    /// Default value, so a Type left unset on ClientAuthorisation reads as None.
    /// </summary>
    None,
    /// <summary>
    /// Uses OAuth2 to communicate authentication tokens between the client browser and the external system
    /// </summary>
    OAuth2,
    // The integration service's basic (user name and password) interactive authorisation (065 maps it).
    Basic,
    /// <summary>
    /// An OAuth sign-in that is not OAuth2 (038's connectors tell the two apart).
    /// </summary>
    OAuth,
    // The name 038's connectors give the user-name-and-password sign-in.
    Form = Basic,
}
