using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Licensing.Net;
using PriraTor.Environment.CommandLine;

namespace PriraTor.AuthorityServer.CommandLine;

/// <summary>
/// Sends a heartbeat to the licence server and logs the reply.
/// </summary>
public class HeartbeatCommand : ICommand
{
    public string VerbText => "heartbeat";

    public string HelpDescription => "Send a heartbeat command to the license server";

    IList<ArgumentDetails> ICommand.Arguments => Arguments.All;

    public bool Execute(AuthorityServerContext context, ILoggerFactory logger_factory)
    {
        var logger = logger_factory.CreateLogger<HeartbeatCommand>();

        var options = Arguments.GetOptions();

        NetLicense net_license = new NetLicense();
        if (net_license.Initialise(options.Host, options.Port) && net_license.HeartBeat())
        {
            // The reply text is used as the log template, so braces in the server response are
            // parsed as placeholders.
            logger.LogInformation(net_license.ReceivedText);
            return true;
        }

        logger.LogError("Failed to send heartbeat command.");
        return false;
    }

    LicenseCommandArguments Arguments { get; } = new LicenseCommandArguments();
}
