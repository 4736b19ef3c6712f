/*
 * Carries a username and password for basic login; Type always reports
 * AuthenticationMethods.Default, and init-only setters fix the values once the record is built.
 */
namespace PriraTor.Connectors.VelviNix.Ecm.Library
{
    #region Using Directives

    #endregion Using Directives

    /// <summary>
    /// Basic authentication parameters.
    /// </summary>
    public record BasicAuthenticationOptions : IAuthenticationOptions
    {
        public AuthenticationMethods Type { get { return AuthenticationMethods.Default; } }
        public string Username { get; init; }
        public string Password { get; init; }
    }
}
