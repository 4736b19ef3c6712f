/*
 * Builds the generic host that runs the authority server as a Windows service. Build first creates
 * the server directories and file logging, logs product, platform, runtime, server and user
 * details plus the settings, and only then assembles the host. The host uses NLog-based logging,
 * Kestrel serving the Startup class, and an optional licence hosted service. Calling
 * CreateHostBuilder directly skips the directory and logging setup that Build does first.
 */
using PriraTor.AuthorityServer.Licensing;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.EventLog;
using NLog.Extensions.Logging;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace PriraTor.AuthorityServer
{
    internal class AuthorityHostBuilder
    {
        private readonly ILogger _logger;
        private readonly ILoggerFactory _loggerFactory;
        private readonly AuthorityServerContext _context;

        public AuthorityHostBuilder(ILoggerFactory logger_factory, AuthorityServerContext context)
        {
            _logger = logger_factory.CreateLogger<AuthorityHostBuilder>();
            _loggerFactory = logger_factory;
            _context = context;
        }

        public IHost Build()
        {
            var app_folders = new AppFolders(_context, _context.Settings);

            StartupUtil.CreateServerDirectories(_context);
            StartupUtil.ConfigureLogging(_context.Settings.Logging, app_folders);

            var build_type = "Release";

            var server_info = AuthorityServerInfoFactory.Create(_context.Settings, _logger);
            _logger.LogInformation($"{server_info.ProductName} {server_info.ProductVersion} ({build_type})");
            _logger.LogInformation("Operating System: {Description} ({Architecture})", RuntimeInformation.OSDescription, RuntimeInformation.OSArchitecture);
            _logger.LogInformation(".NET Runtime Version: {Version} ({Architecture})", System.Environment.Version, RuntimeInformation.ProcessArchitecture);

            _logger.LogInformation("Server Name: {0}", server_info.ServerNameWithDomain);
            _logger.LogInformation("User Name: {UserName}", System.Environment.UserName);

            StartupUtil.LogSettings(_context);

            return CreateHostBuilder(server_info).Build();
        }

        internal IHostBuilder CreateHostBuilder(AuthorityServerInfo server_info)
        {
            // NLog parses the file log level string, and its ordinal is cast straight to the
            // Microsoft level, relying on both enums sharing the same order; for example "Warn"
            // has ordinal 3, which becomes LogLevel.Warning.
            var current_log_level = NLog.LogLevel.FromString(_context.Settings.Logging.FileLogLevel);
            var log_level = (Microsoft.Extensions.Logging.LogLevel)current_log_level.Ordinal;

            return Host.CreateDefaultBuilder()
                .UseContentRoot(_context.ApplicationPath)
                .ConfigureLogging(logging =>
                {
                    // The providers added by CreateDefaultBuilder are removed, so only NLog, the
                    // event log when running as a service, and the Azure diagnostics provider
                    // receive messages.
                    logging.ClearProviders();
                    logging.SetMinimumLevel(log_level);
                    logging.AddNLog();

                    if (WindowsServiceHelpers.IsWindowsService())
                    {
                        // Setup logging to the Windows Event log
                        AddWindowsEventLogging(logging);
                    }

                    logging.AddAzureWebAppDiagnostics();
                })
                .UseWindowsService()
                .ConfigureWebHostDefaults(builder =>
                {
                    // Static files come from the context's web root, and the Startup factory
                    // passes in this builder's logger, context and server info so Startup works
                    // with the same instances.
                    builder.UseWebRoot(_context.WebRootPath);

                    // Server setup
                    builder.UseKestrel().UseStartup<Startup>(o => new Startup(_logger, _context, server_info, o.Configuration));
                })
                .ConfigureServices(services =>
                {
                    // The licence server runs inside this host only when no tenant id is
                    // configured; with a tenant id set, no LicenseServer is registered.
                    if (string.IsNullOrEmpty(_context.Settings.TenantId))
                    {
                        // Is this an on prem version hosting its own license server?
                        services.AddHostedService<LicenseServer>();
                    }
                });
        }

        /// <summary>
        /// Windows-only because the event log provider exists only there; it is reached only after
        /// IsWindowsService returns true, and it writes to the Application log under a fixed source
        /// name.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private static void AddWindowsEventLogging(ILoggingBuilder logging)
        {
            logging.AddEventLog(configure =>
            {
                configure.LogName = "Application";
                configure.SourceName = "PriraTor Authority Server";
            });
        }
    }
}
