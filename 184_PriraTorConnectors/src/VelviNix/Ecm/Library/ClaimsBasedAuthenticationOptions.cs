/*
 * Marks a connection as using claims-based login; it carries no data of its own, only a Type of
 * AuthenticationMethods.ClaimsBased.
 */
namespace PriraTor.Connectors.VelviNix.Ecm.Library
{
    #region Using Directives

    #endregion Using Directives

    /// <summary>
    /// Claims based authentication parameters.
    /// </summary>
    public record ClaimsBasedAuthenticationOptions : IAuthenticationOptions
    {
        public AuthenticationMethods Type { get { return AuthenticationMethods.ClaimsBased; } }
    }
}
