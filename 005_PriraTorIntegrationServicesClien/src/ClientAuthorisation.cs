namespace PriraTor.IntegrationServices.Client
{
    /// <summary>
    /// The authorisation an integration upload runs with; Type says which kind (none or OAuth2).
    /// </summary>
    public partial class ClientAuthorisation
    {
        public ClientAuthorisationType Type { get; set; }
    }
}
