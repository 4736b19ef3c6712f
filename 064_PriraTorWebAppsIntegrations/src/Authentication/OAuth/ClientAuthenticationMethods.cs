namespace PriraTor.WebApps.Integrations.Authentication.OAuth;

/// <summary>
/// The OAuth 2.0 client authentication methods.
/// </summary>
public enum ClientAuthenticationMethods
{
    /// <summary>
    /// No client authentication method is used.
    /// </summary>
    None,
    /// <summary>
    /// The client identifier and OAuth 2.0 client secret are sent in the
    /// HTTP Authorization header using Basic authentication scheme.
    /// </summary>
    ClientSecretBasic,
    /// <summary>
    /// The client identifier and OAuth 2.0 client secret are sent
    /// in the HTTP request body using the "application/x-www-form-urlencoded" format.
    /// </summary>
    ClientSecretPost,
    /// <summary>
    /// Indicates that the server supports both <see cref="ClientSecretBasic"/>
    /// and <see cref="ClientSecretPost"/>, and that the client should decide.
    /// </summary>
    ClientSecretBoth,
    /// <summary>
    /// The client identifier is sent in the HTTP request body.
    /// The client authenticates by signing the claims in a JWT (also known as a client assertion)
    /// using its registered private key (see specs: <c>private_key_jwt</c>).
    /// </summary>
    PrivateKeyJwt,
    // The names 065's BRILELIN mapper uses for the two secret-sending methods.
    BasicAuthHeader = ClientSecretBasic,
    PostBody = ClientSecretPost,
    // The names the web app's connectors (038) use: the secret in the form body, in a basic header.
    Body = ClientSecretPost,
    Header = ClientSecretBasic,
    /// <summary>
    /// The secret in the form body together with the user's details (038's connectors).
    /// </summary>
    PsuInfoInBody = 5,
}
