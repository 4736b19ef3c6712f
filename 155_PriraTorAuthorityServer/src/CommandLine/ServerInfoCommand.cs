using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Licensing.Net;
using PriraTor.Environment.CommandLine;

namespace PriraTor.AuthorityServer.CommandLine;

/// <summary>
/// Requests server information from the licence server and logs the reply.
/// </summary>
public class ServerInfoCommand : ICommand
{
    public string VerbText => "serverinfo";

    public string HelpDescription => "Return info about the license server";

    IList<ArgumentDetails> ICommand.Arguments => Arguments.All;

    public bool Execute(AuthorityServerContext context, ILoggerFactory logger_factory)
    {
        var logger = logger_factory.CreateLogger<ServerInfoCommand>();

        var options = Arguments.GetOptions();

        NetLicense net_license = new NetLicense();
        if (net_license.Initialise(options.Host, options.Port) && net_license.GetServerInfo())
        {
            // The reply is used as the log template, so braces in it become placeholders.
            logger.LogInformation(net_license.ReceivedText);
            return true;
        }

        logger.LogError("Failed to get server info.");
        return false;
    }

    LicenseCommandArguments Arguments { get; } = new LicenseCommandArguments();
}
