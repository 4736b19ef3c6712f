using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System.Runtime.Versioning;
using PriraTor.Environment.CommandLine;

namespace PriraTor.AuthorityServer.CommandLine;

/// <summary>
/// Runs the full host in the console until shutdown.
/// </summary>
public class ServeCommand : ICommand
{
    public string VerbText => "serve";

    public string HelpDescription => "Run a console instance of Authority Server";

    public IList<ArgumentDetails>? Arguments => null;

    public bool Execute(AuthorityServerContext context, ILoggerFactory logger_factory)
    {
        var host_builder = new AuthorityHostBuilder(logger_factory, context);
        using (var host = host_builder.Build())
        {
            // Run blocks until the host stops, so true is returned only after shutdown. The host
            // is then disposed.
            host.Run();
            return true;
        }
    }
}
