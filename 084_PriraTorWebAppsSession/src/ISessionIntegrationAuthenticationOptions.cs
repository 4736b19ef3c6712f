namespace PriraTor.WebApps.Session
{
    /// <summary>
    /// The options an integration hands back for interactive sign-in; kept on SessionIntegration.
    /// </summary>
    public interface ISessionIntegrationAuthenticationOptions
    {
    }
}
