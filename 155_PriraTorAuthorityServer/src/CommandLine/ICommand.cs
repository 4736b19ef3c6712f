using Microsoft.Extensions.Logging;
using PriraTor.Environment.CommandLine;

namespace PriraTor.AuthorityServer.CommandLine;

/// <summary>
/// Contract for CommandLine Interface commands
/// </summary>
public interface ICommand
{
    /// <summary>
    /// The verb text included on the command line (without arguments) to execute this command. Must be lower case.
    /// </summary>
    string VerbText { get; }

    /// <summary>
    /// The help text to be displayed for the help command.
    /// </summary>
    string HelpDescription { get; }

    /// <summary>
    /// The command line arguments.
    /// </summary>
    IList<ArgumentDetails>? Arguments { get; }

    /// <summary>
    /// Default interface member: commands are listed by help unless they override this to return
    /// false.
    /// </summary>
    public bool ShowHelp => true;

    /// <summary>
    /// Execute with the arguments provided
    /// </summary>
    /// <param name="context">The app context</param>
    /// <param name="logger_factory">The logger</param>
    /// <returns>True if the command was handled,</returns>
    bool Execute(AuthorityServerContext context, ILoggerFactory logger_factory);
}
