namespace PriraTor.Connectors.Sdk.Service.Authorisation
{
    public enum OAuth2GrantTypes
    {
        /// <summary>
        /// Implicit is value 0, so an unset grant type reads as Implicit.
        /// </summary>
        Implicit,
        AuthorizationCode,
        // The Dropbox connector (211) spells it the British way.
        AuthorisationCode = AuthorizationCode,
        // The Financial Edge NXT connector (174).
        Authorization_Code = AuthorizationCode,
        // The VelviNix ECM connector (184): a new grant: the client obtains the authorisation and hands it to the service.
        ClientAuthorisation = 2,
        // The iManage Work desktop connector (224): the authorisation-code grant with a proof key.
        PKCE = AuthorizationCode,
        // The Objective WebTalk Plus connector (156): the authorisation-code grant; the pass-through token the client obtains and hands on.
        AuthenticationCode = AuthorizationCode,
        Passthrough = ClientAuthorisation,
    }
}
