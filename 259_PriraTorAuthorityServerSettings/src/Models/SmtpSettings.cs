namespace PriraTor.AuthorityServer.Settings.Models
{
  /// <summary>
  /// Configuration of the SMTP server used for sending administrator alert emails.
  /// </summary>
  public class SmtpSettings : IDeepCloneable<SmtpSettings>
  {
    /// <summary>
    /// Only SmtpPort has a default, which is 25; every other field starts as null.
    /// </summary>
    public static SmtpSettings Default() => new SmtpSettings
    {
      SmtpPort = 25,
    };

    /// <summary>
    /// Gets or sets the SMTP server IP address or hostname.
    /// </summary>
    public string SmtpServer { get; set; }

    /// <summary>
    /// Gets or sets the SMTP server network port to use when connecting.
    /// </summary>
    public int SmtpPort { get; set; }

    /// <summary>
    /// Gets or sets the SMTP server username to use when authenticating.
    /// </summary>
    public string SmtpUsername { get; set; }

    /// <summary>
    /// Gets or sets the SMTP server plaintext user password to use when authenticating.
    /// </summary>
    public string SmtpPassword { get; set; }

    /// <summary>
    /// Gets or sets the friendly name from which to send emails.
    /// </summary>
    public string SmtpFromName { get; set; }

    /// <summary>
    /// Gets or sets the address from which to send emails.
    /// </summary>
    public string SmtpFromAddress { get; set; }

    /// <summary>
    /// Gets or sets the default email addresses to receive automated alert notifications, as a string of semicolon-separated email addresses.
    /// </summary>
    public string AlertDefaultEmail { get; set; }

    /// <summary>
    /// A memberwise copy is enough here because every field is an int or a string.
    /// </summary>
    public SmtpSettings DeepClone() => (SmtpSettings)MemberwiseClone();
  }
}
