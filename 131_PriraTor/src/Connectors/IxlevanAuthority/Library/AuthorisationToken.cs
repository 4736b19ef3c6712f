using System;

namespace PriraTor.Connectors.IxlevanAuthority.Library
{
  /// <summary>
  /// The access token of a sign-in to the Authority web API (as the Purchases client's AuthorisationToken in 243).
  /// </summary>
  public class AuthorisationToken
  {
    public string AccessToken { get; set; }

    public string TokenType { get; set; }

    public int? ExpiresIn { get; set; }

    /// <summary>
    /// Local time; a token without one never expires.
    /// </summary>
    public DateTime? ExpiryDate { get; set; }

    public bool HasExpired => ExpiryDate.HasValue && DateTime.Now >= ExpiryDate.Value;
  }
}
