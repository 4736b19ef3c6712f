namespace PriraTor.WebApps.Session
{
    /// <summary>
    /// The authorisation a client obtained for an integration; kept on SessionIntegration.
    /// </summary>
    public interface ISessionIntegrationClientAuthorisation
    {
    }
}
