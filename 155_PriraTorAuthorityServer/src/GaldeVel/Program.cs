/*
 * Entry point of the GaldeVel executable: it sets up a coloured console log, loads the server
 * context and settings, then either runs the authority host as a Windows service or dispatches the
 * first command-line word to a matching command. The exit code is 0 on success and 1 when no
 * command matches, a command fails or an exception escapes startup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.AuthorityServer.CommandLine;
using PriraTor.Environment.CommandLine;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;
using NLog.Config;
using NLog.Targets;
using NLog.Extensions.Logging;
using PriraTor.AuthorityServer;

namespace GaldeVel
{
    class Program
    {
        static ILogger _logger;
        static AuthorityServerContext _context;

        static int Main(string[] args)
        {
            // Console logging is configured before anything else so failures while loading
            // settings still reach the console.
            ConfigureConsoleLogger();
            try
            {
                using var logger_factory = new NLogLoggerFactory();
                LogManager.Init(logger_factory);
                _logger = logger_factory.CreateLogger("Startup");
                try
                {
                    _context = StartupUtil.InitialiseContextAndLoadSettings(logger_factory);
                    if (WindowsServiceHelpers.IsWindowsService())
                    {
                        // Service mode skips verb dispatch and returns 0 once the host stops.
                        RunAsWindowsService(logger_factory, args);
                        return 0;
                    }
                    return RunAsConsole(logger_factory, args);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, ex.ToString());
                }
            }
            finally
            {
                // Ensure to flush and stop internal timers/threads before application-exit (Avoid segmentation fault on Linux)
                NLog.LogManager.Shutdown();
            }
            return 1;
        }

        private static void ConfigureConsoleLogger()
        {
            var config = new LoggingConfiguration();
            var console = new ColoredConsoleTarget("colourconsole");
            config.AddTarget(console);
            config.AddRule(NLog.LogLevel.Debug, NLog.LogLevel.Fatal, console, "*");

            NLog.LogManager.Configuration = config;
            NLog.LogManager.ReconfigExistingLoggers();
        }

        private static int RunAsConsole(ILoggerFactory logger_factory, string[] args)
        {
            var available_commands = new AppCommands();
            // Format for command lines 
            // GaldeVel <verb> [<options>] [<arguments>]
            var verb = args?.FirstOrDefault();
            // A null args array leaves verb null, which is reported below as a missing command.
            var command_args = args?.Skip(1).ToArray();

            if (string.IsNullOrEmpty(verb))
            {
                _logger.LogError($"A valid command argument is required");
                return 1;
            }

            foreach (var command in available_commands)
            {
                // The verb must match exactly, case included, and the first command with that text
                // wins.
                if (string.Equals(verb, command.VerbText, StringComparison.CurrentCulture))
                {
                    return ExecuteCommand(command, command_args, logger_factory);
                }
            }

            _logger.LogError("There is no command named '{verb}'", verb);
            return 1;
        }

        private static int ExecuteCommand(ICommand command, string[] args, ILoggerFactory logger_factory)
        {
            // Arguments are parsed only when the command declares some; otherwise the remaining
            // words are not inspected.
            if (command.Arguments?.Any() == true)
            {
                var parser = new ArgumentParser("", true, null);
                parser.Arguments.AddRange(command.Arguments);
                parser.Parse(args);
            }
            
            // The command's boolean result becomes the exit code: true gives 0, false gives 1.
            return command.Execute(_context, logger_factory) ? 0 : 1;
        }

        private static void RunAsWindowsService(ILoggerFactory logger_factory, string[] args)
        {
            var builder = new AuthorityHostBuilder(logger_factory, _context);
            // The host is disposed once Run returns, which happens when the service is stopped.
            using (var host = builder.Build())
            {
                host.Run();
            }
        }
    }
}
