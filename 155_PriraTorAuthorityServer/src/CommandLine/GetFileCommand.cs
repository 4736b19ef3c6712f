using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Licensing.Net;
using PriraTor.Environment.CommandLine;

namespace PriraTor.AuthorityServer.CommandLine;

/// <summary>
/// Fetches the licence file name and the server name from the licence server.
/// </summary>
public class GetFileCommand : ICommand
{
    public string VerbText => "getfile";

    public string HelpDescription => "Ask the server for a license file";

    IList<ArgumentDetails> ICommand.Arguments => Arguments.All;

    public bool Execute(AuthorityServerContext context, ILoggerFactory logger_factory)
    {
        var logger = logger_factory.CreateLogger<GetFileCommand>();

        var options = Arguments.GetOptions();

        NetLicense net_license = new NetLicense();
        // GetFile is only attempted if Initialise succeeds. The short-circuit keeps
        // CommandParameters unread when either step fails.
        if (net_license.Initialise(options.Host, options.Port) && net_license.GetFile())
        {
            // On success, index 0 holds the licence file name and index 1 holds the server name.
            logger.LogInformation("License file: {0}", net_license.CommandParameters[0]);
            logger.LogInformation("Server name: {0}", net_license.CommandParameters[1]);
            return true;
        }

        logger.LogWarning("Failed to get the license file.");
        return false;
    }

    LicenseCommandArguments Arguments { get; } = new LicenseCommandArguments();
}
