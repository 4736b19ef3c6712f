using Microsoft.Extensions.Logging;
using PriraTor.Environment.CommandLine;

namespace PriraTor.AuthorityServer.CommandLine;

/// <summary>
/// Prints every visible command, sorted by verb, with its options. The list is injected so it can
/// include this command itself.
/// </summary>
public class HelpCommand : ICommand
{
    private readonly IEnumerable<ICommand> _commands;

    public HelpCommand(IEnumerable<ICommand> commands)
    {
        _commands = commands;
    }

    public string VerbText => "help";

    public string HelpDescription => "Displays this help screen";

    public IList<ArgumentDetails>? Arguments => null;

    public bool Execute(AuthorityServerContext context, ILoggerFactory logger_factory)
    {
        var logger = logger_factory.CreateLogger<HelpCommand>();

        foreach (var command in _commands.Where(c => c.ShowHelp).OrderBy(c => c.VerbText).ToList())
        {
            Console.WriteLine(command.VerbText + " - " + command.HelpDescription);
            // A null or empty argument list prints only the verb line, because ArgumentParser is
            // given nothing to format.
            if (command.Arguments?.Any() == true)
            {
                var argument_parser = new ArgumentParser("Command Options");
                argument_parser.Arguments.AddRange(command.Arguments);
                // Subtracting one from the buffer width keeps lines from reaching the last column.
                // BufferWidth can throw when output is redirected.
                Console.WriteLine(argument_parser.HelpText(Console.IsOutputRedirected ? int.MaxValue : Console.BufferWidth - 1));
            }
            Console.WriteLine();
        }
        return true;
    }
}
