namespace PriraTor.Connectors.Shared.Http.Authentication
{
  /// <summary>
  ///   Defines the types of bearer tokens which can be sent in requests
  /// </summary>
  public enum BearerTokenTypes
  {
    /// <summary>
    ///   The token that grants access to a resource server
    /// </summary>
    AccessToken,

    /// <summary>
    ///   The token that contains information about the user that was authorised by an identity provider
    /// </summary>
    IdToken
  }
}
