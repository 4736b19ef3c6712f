using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Options;
using PriraTor.AuthorityServer.Settings;
using PriraTor.Environment.CommandLine;
using System.Security.Cryptography.X509Certificates;

namespace PriraTor.AuthorityServer.CommandLine;

/// <summary>
/// Validates a .pfx under the certificate folder and stores its name and password in the settings.
/// </summary>
public class SetSslCertificateCommand : ICommand
{
    public string VerbText => "setsslcert";

    public string HelpDescription => "Set the SSL certificate for https binding";

    public ArgumentDetails CertificateName { get; }
    public ArgumentDetails Password { get; }

    public IList<ArgumentDetails> Arguments => new ArgumentDetails[] { CertificateName, Password };

    public SetSslCertificateCommand()
    {
        CertificateName = ArgumentBuilder.AddParameterSwitchExact(
            "--certificatename",
            "certificate path", "The certificate file path relative to the application data directory. Must be a Personal Information Exchange file (.pfx) containing a private and public key.",
            string.Empty,
            true).AndExact("-n");

        // -p matches the licence commands' --port alias, which is workable only because the
        // argument sets are separate.
        Password = ArgumentBuilder.AddParameterSwitchExact(
            "--password",
            "password",
            "The password required to open the certificate file (if applicable)",
            string.Empty,
            true).AndExact("-p");
    }

    /// <summary>
    /// Switches that are not provided become null, and only the first value of each is used.
    /// </summary>
    SetSslCertificateOptions GetOptions()
    {
        return new SetSslCertificateOptions()
        {
            CertificateName = CertificateName.Provided ? CertificateName.Values[0] : null,
            Password = Password.Provided ? Password.Values[0] : null
        };
    }

    public bool Execute(AuthorityServerContext context, ILoggerFactory logger_factory)
    {
        return SetCertificate(context, logger_factory, GetOptions());
    }

    /// <summary>
    /// Shared entry point. The switches are bypassed by callers that already hold options.
    /// </summary>
    internal static bool SetCertificate(AuthorityServerContext context, ILoggerFactory logger_factory, SetSslCertificateOptions options)
    {
        var logger = logger_factory.CreateLogger<SetSslCertificateCommand>();
        logger.LogInformation("Setting SSL Certificate to: {0}", options.CertificateName);

        var settings = context.Settings;

        try
        {
            // Path.Combine throws on a null CertificateName, which lands in the catch and returns
            // false. An absolute name replaces the folder path entirely.
            var certificate_file = Path.Combine(new AppFolders(context, settings).CertificateFolderPath, options.CertificateName);

            // Try to open the certificate
            using (var uploaded_certificate = new X509Certificate2(certificate_file, options.Password,
                                                             X509KeyStorageFlags.MachineKeySet))
            {
            }

            // Success, so set in settings
            settings.SslCertificateName = options.CertificateName;
            // The password is stored in the settings as given, and a null password is saved as
            // null.
            settings.SslCertificatePassword = options.Password;
            // Settings are saved only after the certificate has opened, so a failed attempt leaves
            // the previous configuration intact.
            SettingsManager.SerialiseAndSave(context, settings, logger_factory.CreateLogger<SettingsManager>());
            logger.LogInformation("Setting SSL certificate successful");

            return true;
        }
        catch (Exception ex)
        {
            // All failures are logged and reported as false instead of propagating.
            logger.LogError(ex, ex.Message);
            return false;
        }
    }
}
