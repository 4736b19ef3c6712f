using System;
using System.Linq;

namespace PriraTor.Server.Coordinator
{
    /// <summary>
    /// Gets the command-line arguments, without the executable (the first 
    /// argument). Used to determine what kind of service the Coordinator is
    /// being run for (Integration vs. Routing), and the instance number. 
    /// </summary>
    internal class ArgumentStringQuery
    {
        private string _argumentString;

        public string Query()
        {
            // Computed once and cached; every later call returns the same string.
            return _argumentString ??= GetArgumentString();
        }

        private string GetArgumentString()
        {
            var firstArgument = Environment.GetCommandLineArgs().FirstOrDefault() ?? string.Empty;
            var commandLine = Environment.CommandLine;
            // When the executable path is quoted, the two quote characters are not part of the
            // first argument, so two extra characters are skipped.
            if (!commandLine.StartsWith("\""))
                return commandLine[firstArgument.Length..].TrimStart();

            return commandLine[(firstArgument.Length + 2)..].TrimStart();
        }
    }
}
