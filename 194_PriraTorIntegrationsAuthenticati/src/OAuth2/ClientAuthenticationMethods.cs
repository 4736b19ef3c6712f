namespace PriraTor.Integrations.Authentication.OAuth2;

/// <summary>
/// Client Authentication Methods
/// </summary>
public enum ClientAuthenticationMethods
{
    /// <summary>
    /// Zero is the default, so an unset method means no client authentication.
    /// </summary>
    None = 0,
    ClientSecretBasic,
    ClientSecretPost,
    PrivateKeyJwt,
    // Names the finance connectors use: 093 (the RFC 6749 name) and 238.
    client_secret_post = ClientSecretPost,
    BasicAuthenticationHeader = ClientSecretBasic,
    // The IMAP connector (133).
    BasicAuthentication = ClientSecretBasic,
    // Names the FentaRen Altus ECM connector (145) uses: client id and secret in the form body.
    BodyParameters = ClientSecretPost,
    FormPost = ClientSecretPost,
    // The Box connector (091): Box's token endpoint takes the client id and secret in the form body.
    StandardBehaviour = ClientSecretPost,
    // The Dropbox connector (211): client id and secret in the form body.
    PostMethod = ClientSecretPost,
    // The Leap connector (146): the client credentials in the POST body.
    PostBody = ClientSecretPost,
    // The Ixlevan Authority connectors (247, 202).
    PostValues = ClientSecretPost,
    // The Google Drive connector (109): client id and secret in the request body.
    RequestBody = ClientSecretPost,
    // The OneDrive connector (137).
    ClientSecret = ClientSecretPost,
    FormValues = ClientSecretPost,
    // The MYOB AccountRight connector (115).
    PostClientCredentials = ClientSecretPost,
    ClientIdAndClientSecretInPostBody = ClientSecretPost,
    // The Financial Edge NXT connector (174): the client's credentials in a Basic header.
    AuthorizationHeader = ClientSecretBasic,
    // The Xero connector (138).
    BasicAuthorizationHeader = ClientSecretBasic,
    HttpPostBody = ClientSecretPost,
    // The SharePoint 2016 connector (101): client id and secret in the token request body.
    AuthorizationRequestBody = ClientSecretPost,
    // The SharePoint Online connector (162): the client signs its token request with its certificate (a JWT
    // assertion).
    CertificateBearerToken = PrivateKeyJwt,
    // The Objective WebTalk Plus connector (156).
    Post = ClientSecretPost,
    BasicAuth = ClientSecretBasic,
}
