namespace PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2
{
    /// <summary>
    /// How the client's id and secret are sent to the token endpoint.
    /// </summary>
    public enum ClientAuthenticationMethods
    {
        None,
        /// <summary>In the form body.</summary>
        Body,
        /// <summary>In a basic authorization header.</summary>
        Header,
        /// <summary>In the form body, with the user's details.</summary>
        PsuInfoInBody,
        // The Financial Edge NXT connector (249): the client's id and secret in the token request's body.
        ClientSecretPost = Body,
        // The Xero connector (138): in the form body.
        HttpPostBody = Body,
        // The iManage Work web-app connector (264).
        RequestBody = Body,
    }
}
