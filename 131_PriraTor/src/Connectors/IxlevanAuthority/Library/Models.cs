using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.IxlevanAuthority.Library
{
  /// <summary>
  /// Encapsulates the result of a login attempt.
  /// </summary>
  ///
  internal class LoginResult
  {
    /// <summary>
    /// Token is set only on success; Errors only on failure.
    /// </summary>
    public bool Success { get; set; }

    public AuthorisationToken Token { get; set; }

    public List<string> Errors { get; set; }
  }

  /// <summary>
  /// Mapped configuration properties.
  /// </summary>
  ///
  public class AuthDrixConfiguration
  {
    public ConnectionType ConnectionType { get; set; }
  }

  /// <summary>
  /// Mapped configuration properties.
  /// </summary>
  ///
  public class RabbitMqConfiguration
  {
    /// <summary>
    /// Broker address used for the callback queue of the web form.
    /// </summary>
    public Uri Uri { get; set; }

    public string Username { get; set; }

    public string Password { get; set; }

    /// <summary>
    /// Exchange the web form publishes to, routed by terminal number.
    /// </summary>
    public string Exchange { get; set; }
  }

  /// <summary>
  /// Mapped configuration properties.
  /// </summary>
  ///
  public class WebApiConfiguration
  {
    /// <summary>
    /// Only the scheme, host and path of SiteUrl are used to build the form address.
    /// </summary>
    public Uri SiteUrl { get; set; }

    public Uri ApiBaseUrl { get; set; }

    public string Username { get; set; }

    public string Password { get; set; }
  }
}
