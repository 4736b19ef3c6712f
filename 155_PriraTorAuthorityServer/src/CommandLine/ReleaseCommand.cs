using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Licensing.Net;
using PriraTor.Environment.CommandLine;

namespace PriraTor.AuthorityServer.CommandLine;

/// <summary>
/// Asks the licence server to release the held licence and logs its reply.
/// </summary>
public class ReleaseCommand : ICommand
{
    public string VerbText => "release";

    public string HelpDescription => "Release the currently-held license";

    IList<ArgumentDetails> ICommand.Arguments => Arguments.All;

    public bool Execute(AuthorityServerContext context, ILoggerFactory logger_factory)
    {
        var logger = logger_factory.CreateLogger<ReleaseCommand>();

        var options = Arguments.GetOptions();

        NetLicense net_license = new NetLicense();
        if (net_license.Initialise(options.Host, options.Port) && net_license.ReleaseLicense())
        {
            // The server reply is the log template, so braces in it are parsed as placeholders.
            logger.LogInformation(net_license.ReceivedText);
            return true;
        }

        logger.LogError("Failed to release the license.");
        return false;
    }

    LicenseCommandArguments Arguments { get; } = new LicenseCommandArguments();
}
