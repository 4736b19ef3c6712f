using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Licensing.Net;
using PriraTor.Environment.CommandLine;

namespace PriraTor.AuthorityServer.CommandLine;

/// <summary>
/// Requests a licence grab using the file name the server reports, rewritten so the request is made
/// as a version 3 client.
/// </summary>
public class GrabCommand : ICommand
{
    public string VerbText => "grab";

    public string HelpDescription => "Attempt to grab a license from a license server";

    IList<ArgumentDetails> ICommand.Arguments => Arguments.All;

    public bool Execute(AuthorityServerContext context, ILoggerFactory logger_factory)
    {
        var logger = logger_factory.CreateLogger<GrabCommand>();

        var options = Arguments.GetOptions();

        NetLicense net_license = new NetLicense();
        // The file name has to come from the server before a grab can be requested.
        if (net_license.Initialise(options.Host, options.Port) && net_license.GetFile())
        {
            string license_filename = net_license.CommandParameters[0];
            string server_name = net_license.CommandParameters[1];

            // Force v3 client request
            license_filename = Regex.Replace(license_filename, @"\.\d+$", "3");

            if (net_license.GrabLicense(license_filename))
            {
                // The server's reply text is logged as the message template, so any braces in it
                // are read as placeholders.
                logger.LogInformation(net_license.ReceivedText);
                return true;
            }
            else
            {
                logger.LogError("Failed to grab a license.");
            }
        }
        else
        {
            logger.LogError("Failed to get the license file.");
        }

        return false;
    }

    LicenseCommandArguments Arguments { get; } = new LicenseCommandArguments();
}
