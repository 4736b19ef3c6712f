namespace PriraTor.Connectors.Sdk.Service.Authorisation
{
    public enum OAuth2GrantTypes
    {
        /// <summary>
        /// Implicit is value 0, so an unset grant type reads as Implicit.
        /// </summary>
        Implicit,
        AuthorizationCode
    }
}
