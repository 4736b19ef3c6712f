using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.SMTP;

public class SMTPSettings
{
    public bool Enabled { get; set; } = false;
    public int Port { get; set; } = 25;
    /// <summary>
    /// The default is a single first-last range covering the whole IPv4 space.
    /// </summary>
    public string[] AllowedNetworks { get; set; } = { "0.0.0.0-255.255.255.255" };
    public bool RequireAuthentication { get; set; } = false;
    public string Username { get; set; }
    public string Password { get; set; }
    public bool SendGridEnabled { get; set; } = false;
    /// <summary>
    /// Nullable, so a missing token stays null rather than becoming Guid.Empty.
    /// </summary>
    public Guid? SendGridToken { get; set; }
}
