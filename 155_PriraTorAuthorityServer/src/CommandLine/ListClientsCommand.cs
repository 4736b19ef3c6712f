using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Licensing.Net;
using PriraTor.Environment.CommandLine;

namespace PriraTor.AuthorityServer.CommandLine;

/// <summary>
/// Asks the licence server for its currently connected clients and logs the reply.
/// </summary>
public class ListClientsCommand : ICommand
{
    public string VerbText => "listclients";

    public string HelpDescription => "List the currently connected clients";

    IList<ArgumentDetails> ICommand.Arguments => Arguments.All;

    public bool Execute(AuthorityServerContext context, ILoggerFactory logger_factory)
    {
        var logger = logger_factory.CreateLogger<ListClientsCommand>();

        var options = Arguments.GetOptions();

        NetLicense net_license = new NetLicense();
        if (net_license.Initialise(options.Host, options.Port) && net_license.GetConnectedClients())
        {
            // The reply is used as the log template, so braces in the reply are treated as
            // placeholders.
            logger.LogInformation(net_license.ReceivedText);
            return true;
        }

        logger.LogError("Failed to get client list from server.");
        return false;
    }

    LicenseCommandArguments Arguments { get; } = new LicenseCommandArguments();
}
