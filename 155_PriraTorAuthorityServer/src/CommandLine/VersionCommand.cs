using System.Collections.Generic;
using System.Reflection;
using Microsoft.Extensions.Logging;
using PriraTor.Environment.CommandLine;

namespace PriraTor.AuthorityServer.CommandLine
{
    /// <summary>
    /// Prints the application version
    /// </summary>
    public class VersionCommand : ICommand
    {
        /// <summary>
        /// The command switch that triggers this command
        /// </summary>
        public string VerbText { get { return "version"; } }

        /// <summary>
        /// A short description of the purpose of this command
        /// </summary>
        public string HelpDescription { get { return "Displays the version of this application"; } }

        /// <summary>
        /// The collection of arguments expected by this command
        /// </summary>
        public IList<ArgumentDetails> Arguments { get { return null; } }

        /// <summary>
        /// Prints the assembly's version to the standard output
        /// </summary>
        /// <param name="context">The current authority server context.</param>
        /// <param name="logger_factory">The logger factory to use</param>
        /// <returns>True if the process completed successfully.</returns>
        public bool Execute(AuthorityServerContext context, ILoggerFactory logger_factory)
        {
            // Reads the version of the entry assembly, not of the assembly holding this command,
            // so the printed value is whatever version the launching executable was built with.
            // GetEntryAssembly can return null when called from unmanaged code, which would throw
            // here.
            System.Console.WriteLine(Assembly.GetEntryAssembly().GetName().Version.ToString());
            // Always reports success; context and logger_factory are not used.
            return true;
        }
    }
}
