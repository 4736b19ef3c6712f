namespace PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2
{
    public enum OAuth2GrantTypes
    {
        AuthorisationCode,
        RefreshToken,
        // The Financial Edge NXT connector (249): the US spelling of the code grant, and the implicit grant.
        AuthorizationCode = AuthorisationCode,
        Implicit = 2,
    }
}
