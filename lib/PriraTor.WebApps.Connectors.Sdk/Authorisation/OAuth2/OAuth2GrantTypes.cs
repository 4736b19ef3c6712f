namespace PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2
{
    public enum OAuth2GrantTypes
    {
        AuthorisationCode,
        RefreshToken,
    }
}
