using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Settings;

namespace PriraTor.AuthorityServer.CommandLine;

/// <summary>
/// Clears the SSL certificate name and password and saves the settings.
/// </summary>
public class UnsetSslCertificateCommand : ICommand
{
    public string VerbText => "unsetsslcert";

    public string HelpDescription => "Unsets the current SSL certificate";

    public IList<Environment.CommandLine.ArgumentDetails>? Arguments => null;

    public bool Execute(AuthorityServerContext context, ILoggerFactory logger_factory)
    {
        var logger = logger_factory.CreateLogger<UnsetSslCertificateCommand>();
        logger.LogInformation("Unsetting SSL Certificate");
        try
        {
            var settings = context.Settings;
            // Both values are cleared together, so a password is never left without a certificate.
            settings.SslCertificateName = null;
            settings.SslCertificatePassword = null;

            SettingsManager.SerialiseAndSave(context, settings, logger_factory.CreateLogger<SettingsManager>());
            logger.LogInformation("Unsetting SSL certificate successful");
            return true;
        }
        catch (Exception ex)
        {
            // Save failures are logged and returned as false. The in-memory settings have already
            // been cleared at that point.
            logger.LogError(ex, ex.Message);
            return false;
        }
    }
}
