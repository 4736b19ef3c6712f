using PriraTor.AuthorityServer.Options;
using PriraTor.Environment.CommandLine;

namespace PriraTor.AuthorityServer.CommandLine;

/// <summary>
/// Common arguments and options for commands that interact with the licensing subsystem.
/// </summary>
internal class LicenseCommandArguments
{
    public ArgumentDetails Host { get; }
    public ArgumentDetails Port { get; }

    /// <summary>
    /// A fresh array is built on each read. Host and Port themselves are created once per instance.
    /// </summary>
    public IList<ArgumentDetails> All => new ArgumentDetails[]
        {
            Host,
            Port
        };

    public LicenseCommandArguments()
    {
        Host = ArgumentBuilder.AddParameterSwitchExact("--host", "host name",
            "The host to connect to (default is localhost).",
            string.Empty, true).AndExact("-h");

        // -p is also used by setsslcert for --password. Sharing is only safe because each command
        // parses its own argument set.
        Port = ArgumentBuilder.AddParameterSwitchExact("--port", "port", "The TCP port to connect to (default is 32356)",
            string.Empty, true).AndExact("-p");
    }

    /// <summary>
    /// The host defaults to "localhost" and the port to 32356, matching the help text. Only the
    /// first value of each switch is used.
    /// </summary>
    public LicenseCommandOptions GetOptions()
    {
        var options = new LicenseCommandOptions()
        {
            Host = Host.Provided ? Host.Values[0] : "localhost",
            Port = 32356
        };

        if (Port.Provided)
        {
            // A non-numeric port throws instead of falling back to the default. The range is not
            // checked, so 0 or 70000 pass through.
            if (int.TryParse(Port.Values[0], out var port))
                options.Port = port;
            else
                throw new Exception("Port is not a valid number: Value='" + Port.Values[0] + "'");
        }

        return options;
    }
}
