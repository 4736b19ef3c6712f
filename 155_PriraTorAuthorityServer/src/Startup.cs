/*
 * Sets up the authority server's ASP.NET Core host. ConfigureServices registers the settings, the
 * folders and a database module picked from configuration, then mail, the feature modules,
 * scheduling, identity, authentication and MVC/Razor. Configure then builds the request pipeline.
 * Both methods read the ServerSettings held by the shared AuthorityServerContext, and those
 * settings decide HTTPS, the listen addresses, the tenant header filter, config-profile file
 * serving and identity management. Configure runs database migrations and backup scheduling
 * synchronously, before authentication, routing or endpoints are added, so a failed migration
 * stops startup. ConfigureKestrel is not called directly; it runs when the Kestrel options are
 * first resolved.
 */
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using PriraTor.AuthorityServer.Authentication.ApiKey;
using PriraTor.AuthorityServer.Backups;
using PriraTor.AuthorityServer.ConfigProfiles;
using PriraTor.AuthorityServer.Controllers;
using PriraTor.AuthorityServer.ConfigProfiles.Controllers;
using PriraTor.AuthorityServer.Discovery;
using PriraTor.AuthorityServer.IdCounters;
using PriraTor.AuthorityServer.IdCounters.Controllers;
using PriraTor.AuthorityServer.Identity;
using PriraTor.AuthorityServer.Licensing;
using PriraTor.AuthorityServer.Licensing.Controllers;
using PriraTor.AuthorityServer.LineItems;
using PriraTor.AuthorityServer.LookupTables.Controllers;
using PriraTor.AuthorityServer.Mail;
using PriraTor.AuthorityServer.Middleware;
using PriraTor.AuthorityServer.ResourceLocks;
using PriraTor.AuthorityServer.ResourceLocks.Controllers;
using PriraTor.AuthorityServer.Services;
using PriraTor.AuthorityServer.Settings;
using PriraTor.AuthorityServer.Settings.Models;
using PriraTor.AuthorityServer.Users.Controllers;
using PriraTor_Authority.Filters.TenantIdHeaderFilter;
using PriraTor_Authority.Filters;
using PriraTor_Authority.Services;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.HttpOverrides;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using LookupTables = PriraTor.AuthorityServer.LookupTables;
using ResourceLocks = PriraTor.AuthorityServer.ResourceLocks;
using Users = PriraTor.AuthorityServer.Users;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Authorization.Policy;
using PriraTor.AuthorityServer.Authorisation;
using PriraTor.AuthorityServer.Authentication.IdentityManagement;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using PriraTor.AuthorityServer.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using NodaTime.Serialization.JsonNet;
using NodaTime;
using Quartz;
using PriraTor.AuthorityServer.Settings.Models.Extensions;

namespace PriraTor.AuthorityServer
{
    /// <summary>
    /// Has no state of its own beyond the four values given to the constructor; every settings read
    /// goes through the context.
    /// </summary>
    public class Startup
    {
        private readonly ILogger _logger;
        private readonly AuthorityServerContext _context;
        private readonly AuthorityServerInfo _serverInfo;
        private readonly IConfiguration _configuration;

        public Startup(ILogger logger, AuthorityServerContext context, AuthorityServerInfo server_info, IConfiguration configuration)
        {
            _logger = logger;
            _context = context;
            _serverInfo = server_info;
            _configuration = configuration;
        }

        /// <summary>
        /// Re-reads the context's settings on every access instead of caching them. Checks such as
        /// UseConfigProfiles and TenantId are still made only once, while ConfigureServices and
        /// Configure run, so they fix the pipeline's shape for the life of the process.
        /// </summary>
        private ServerSettings Settings
        {
            get { return _context.Settings; }
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IServiceProvider provider, IHostApplicationLifetime app_lifetime, SettingsManager settings_manager, AppFolders app_folders)
        {
            _logger.LogDebug("Beginning Web API configuration");

            // With the release of dotnet 5.0 we need to register the code pages encoding provider in addition to
            // the addition of it for .NET Framework which apparently happens automatically on the stack from
            // Framework 4.5.2 and .NET Core 1.0. This ensures all 8-bit code pages for Windows are available. This
            // is important for us as we use a fair few alternate encodings which .NET no longer includes by default.

            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            // Get returns null when the section is absent, and an empty BasePath is skipped too.
            // UsePathBase moves a matching prefix from Path to PathBase, so the later "/profiles",
            // "/api" and "/app" checks see paths relative to the base. For example, with base
            // "/authority", a request for "/authority/profiles/a.json" reaches them as
            // "/profiles/a.json".
            var hosting_options = _configuration.GetSection("HostingOptions").Get<HostingOptions>();
            if (hosting_options != null && (!string.IsNullOrEmpty(hosting_options.BasePath)))
            {
                _logger.LogInformation("Using path base '{BasePath}' for requests", hosting_options.BasePath);
                app.UsePathBase(hosting_options.BasePath);
            }

            // Added ahead of every other component, so everything registered after it runs inside
            // it.
            app.UseMiddleware<ErrorHandlingMiddleware>();

            // Static files are served before UseAuthentication, so they need no login. "public,
            // no-cache" lets clients store a response but makes them revalidate it on every use.
            app.UseStaticFiles(new StaticFileOptions
            {
                OnPrepareResponse = (ctx) =>
                {
                    ctx.Context.Response.Headers.Append("Cache-Control", "public, no-cache");
                    return;
                }
            });

            // Do all of the data migration stuff before running the actual web host.
            using (var scope = app.ApplicationServices.GetRequiredService<IServiceScopeFactory>().CreateScope())
            {
                // The scope makes scoped services, such as database contexts, available here and
                // disposes them before the host starts serving. GetResult blocks, so startup does
                // not go on until backups are scheduled.
                var database_module = scope.ServiceProvider.GetRequiredService<IDatabaseModule>();
                DoMigrations(_logger, settings_manager, database_module, scope.ServiceProvider);

                // Kick the backups in the background
                ActivatorUtilities.CreateInstance<BackupScheduler>(scope.ServiceProvider).ScheduleBackups().GetAwaiter().GetResult();
            }

            // Applies only X-Forwarded-Host and X-Forwarded-Proto, as set in ConfigureServices. It
            // sits before authentication so that cookies and redirects use the forwarded scheme
            // and host.
            app.UseForwardedHeaders();

            app.UseAuthentication();

            if (Settings.UseConfigProfiles)
            {
                // The file server below runs before UseRouting and UseAuthorization, so
                // RequireAuthorization on endpoints never covers it. This branch checks the
                // default policy by hand, and that policy comes from the
                // AuthorisationPolicyProvider registered in ConfigureServices. UseWhen rejoins the
                // main pipeline, so a request that passes goes on to the file server.
                app.UseWhen(ctx => ctx.Request.Path.StartsWithSegments("/profiles"), branch =>
                {
                    branch.Use(async (ctx, next) =>
                    {
                        var policy = await ctx.RequestServices.GetRequiredService<IAuthorizationPolicyProvider>().GetDefaultPolicyAsync();
                        var evaluator = ctx.RequestServices.GetRequiredService<IPolicyEvaluator>();
                        var authn = await evaluator.AuthenticateAsync(policy, ctx);
                        var authz = await evaluator.AuthorizeAsync(policy, authn, ctx, null);
                        if (!authz.Succeeded)
                        {
                            // An authenticated user who fails the policy gets 403, and an
                            // unauthenticated one gets 401. Returning without calling next ends
                            // the request with an empty body.
                            ctx.Response.StatusCode = authz.Forbidden ? 403 : 401;
                            return;
                        }

                        await next();
                    });
                });

                // Maps "/profiles" onto the config-profile root folder, with directory listings on
                // and index files off. Files with unknown extensions are served as
                // application/octet-stream rather than rejected with 404.
                app.UseFileServer(new FileServerOptions
                {
                    FileProvider = new PhysicalFileProvider(app_folders.ConfigProfileRoot),
                    RequestPath = new PathString("/profiles"),
                    EnableDefaultFiles = false,
                    EnableDirectoryBrowsing = true,
                    StaticFileOptions = { ServeUnknownFileTypes = true, DefaultContentType = "application/octet-stream" }
                });
            }

            // Routing comes after the file handlers, so served files end the request before
            // endpoint matching. UseAuthorization must sit between UseRouting and UseEndpoints so
            // that it can read the matched endpoint's metadata.
            app.UseRouting();
            app.UseAuthorization();
            app.UseEndpoints(endpoints =>
            {
                // Mapped without RequireAuthorization, unlike the Razor pages and controllers.
                endpoints.MapHealthChecks("/health");
                endpoints.MapRazorPages().RequireAuthorization(); // Manage Web UI

                endpoints.MapControllers().RequireAuthorization(); // Web API
            });

            _logger.LogDebug("Finished Web API configuration");
        }

        public void ConfigureServices(IServiceCollection services)
        {
            // Configure singleton services
            AppFolders app_folders = new AppFolders(_context, _context.Settings);
            // The context and server info are registered as ready-made instances. ServerSettings
            // comes from a factory that reads _context.Settings the first time it is resolved and
            // is then cached as a singleton.
            services.AddSingleton(_context);
            services.AddSingleton(_serverInfo);
            services.AddSingleton(provider => _context.Settings);

            services.AddSingleton<SqliteDatabasePaths>();
            // One AppFolders instance serves both the concrete type and the interface, so every
            // consumer shares the same object.
            services.AddSingleton<AppFolders>(app_folders);
            services.AddSingleton<IAppFolders>(app_folders);

            services.AddSingleton<SettingsManager>();

            var health_checks = services.AddHealthChecks();

            // Application Insights telemetry is added only when this environment variable is set.
            var appinsights_connection_str = System.Environment.GetEnvironmentVariable("APPLICATIONINSIGHTS_CONNECTION_STRING");
            if (!string.IsNullOrEmpty(appinsights_connection_str))
            {
                _logger.LogInformation("Adding Azure Application Insights telemetry");
                services.AddApplicationInsightsTelemetry();
            }

            // Defers ConfigureKestrel until Kestrel resolves its options.
            services.AddOptions<KestrelServerOptions>().Configure(ConfigureKestrel);

            // The module is chosen from configuration here, because its services, its health
            // checks and the identity stores all depend on it. It is also registered as a
            // singleton for Configure to use for migrations.
            var database_module = CreateDatabaseModule(_logger, _configuration);
            database_module.ConfigureServices(services);
            services.AddSingleton(database_module);

            database_module.AddHealthChecks(health_checks);
            
            // Built once per scope. The SMTP values are copied from the ServerSettings singleton
            // at resolve time, so a later scope picks up changes made to that object.
            services.AddScoped(provider =>
            {
                var logger = provider.GetRequiredService<ILogger<MailService>>();
                var smtp = provider.GetRequiredService<ServerSettings>().Smtp;
                var service = new MailService(logger)
                {
                    Server = smtp.SmtpServer,
                    Port = smtp.SmtpPort,
                    Username = smtp.SmtpUsername,
                    Password = smtp.SmtpPassword,
                    FromAddress = smtp.SmtpFromAddress,
                    FromName = smtp.SmtpFromName
                };

                return service;
            });

            // Uses the same scoped MailService as the rest of the request. The alert recipients
            // come from AlertDefaultEmailSplit.
            services.AddScoped<IAlertMailService>(provider =>
            {
                var logger = provider.GetRequiredService<ILogger<Mail.AlertMailService>>();
                var smtp = provider.GetRequiredService<ServerSettings>().Smtp;
                var mail = provider.GetRequiredService<MailService>();
                var service = new Mail.AlertMailService(logger, mail)
                {
                    AlertEmailAddresses = smtp.AlertDefaultEmailSplit(),
                };

                return service;
            });

            services.AddSingleton<IRandomTempFilePathGenerator, RandomTempFilePathGenerator>();

            services.AddLicensingModuleServices(_logger);
            // These options are a snapshot taken at registration, so changing UseConfigProfiles or
            // the refresh interval later has no effect until restart.
            services.AddConfigProfileModuleServices(_logger, new ConfigProfilesModuleOptions
                {
                    Enabled = _context.Settings.UseConfigProfiles,
                    RefreshIntervalSeconds = _context.Settings.ConfigProfileRefreshInterval,
                    RootDirectory = app_folders.ConfigProfileRoot
                });
            services.AddIdCounterModuleServices(_logger);
            services.AddLookupTablesModuleServices(_logger);
            services.AddResourceLocksModuleServices(_logger);
            services.AddUsersModuleServices(_logger);

            // Both timer periods are read from ServerSettings when the configuration is first
            // resolved and are given to the TimerManager hosted service.
            services.AddSingleton<TimerManagerConfiguration>(provider => new TimerManagerConfiguration(provider.GetService<ServerSettings>()!.TimerPeriodSeconds, provider.GetService<ServerSettings>()!.TimerInitialPeriodSeconds));
            services.AddHostedService<TimerManager>();

            services.Configure<ForwardedHeadersOptions>((options) =>
            {
                // Only host and scheme are rewritten; the client address is not taken from
                // X-Forwarded-For.
                options.ForwardedHeaders = ForwardedHeaders.XForwardedHost | ForwardedHeaders.XForwardedProto;
            });

            services.AddCors();
            services.Configure<FormOptions>(options =>
            {
                // 4000000000 bytes is about 3.7 GiB. It exceeds int.MaxValue (2147483647), which
                // this long property accepts.
                options.MultipartBodyLengthLimit = 4000000000; // if don't set default value is: 128 MB
            });

            // The in-memory store keeps nothing between runs, so AddIdCounterScheduledJobs adds
            // the jobs again on every start.
            services.AddQuartz(options =>
            {
                options.UseSimpleTypeLoader();
                options.UseInMemoryStore();
                options.AddIdCounterScheduledJobs();
            });
            // The scheduler starts 5 seconds after the application has started. On shutdown it
            // waits for any running jobs to finish.
            services.AddQuartzHostedService(options =>
            {
                options.AwaitApplicationStarted = true;
                options.StartDelay = TimeSpan.FromSeconds(5);
                options.WaitForJobsToComplete = true;
            });

            services.AddBackups();
            services.AddHttpContextAccessor();

            // This registration must match the filter condition in AddControllers. AddService
            // resolves the filter from DI and fails if it has not been registered.
            if (!string.IsNullOrEmpty(Settings.TenantId))
            {
                services.AddScoped(provider => new CheckTenantIdHeader(provider.GetService<ServerSettings>()!.TenantId, provider.GetService<ILogger<CheckTenantIdHeader>>()!));
            }

            // v4 identity, design rules to plug into server API methods and Web UI.
            services.AddScoped<IPasswordHasher<IdentityUser>, IdentityPasswordHasher>();

            services.AddRazorPages();
            // AddIdentity adds the Identity cookie schemes and makes the application cookie the
            // default scheme. The database module then provides the Entity Framework stores.
            var builder = services.AddIdentity<IdentityUser, IdentityRole>(options =>
            {
            });

            database_module.AddEntityFrameworkStores(builder).AddDefaultTokenProviders();

            // No default scheme is set here, so the defaults come from AddIdentity. API key and
            // JWT bearer are added as extra schemes.
            var auth = services.AddAuthentication();

            auth.AddApiKey();
            auth.AddJwtBearer();

            // Hook into OpenIdConnect events to update cookie lifetime based on returned expires_in
            // see https://github.com/dotnet/aspnetcore/blob/v7.0.9/src/Security/Authentication/OpenIdConnect/src/OpenIdConnectPostConfigureOptions.cs
            // Note: We can't register this conditionally because the runtime will only call it if successfully registered on startup.
            services.TryAddEnumerable(ServiceDescriptor.Singleton<IPostConfigureOptions<OpenIdConnectOptions>, OpenIdConnectPostConfigureOptions>());

            // The identity-management scheme is added only when enabled, but the post-configure
            // options above are registered in every case.
            if (Settings.IdentityManagement.Enabled)
            {
                auth.AddIdentityManagement(Settings.IdentityManagement);
            }

            // Configure cookie options
            services.ConfigureApplicationCookie(options =>
            {
                // The cookie lasts 60 minutes with sliding expiration, so it is reissued once more
                // than half its life has passed. For example, a request at minute 35 renews it to
                // run until minute 95.
                options.AccessDeniedPath = "/Identity/Account/AccessDenied";
                options.Cookie.Name = "PriraTorAuthorityServer"; 
                options.Cookie.HttpOnly = true;
                options.ExpireTimeSpan = TimeSpan.FromMinutes(60);
                options.LoginPath = "/Account/Login";
                options.LogoutPath = "/Account/Logout";
                options.ReturnUrlParameter = CookieAuthenticationDefaults.ReturnUrlParameter;
                options.SlidingExpiration = true;
                options.Events = new CookieAuthenticationEvents
                {
                    OnRedirectToLogin = context =>
                    {
                        // If path starts with /api, return 401 status code, otherwise default to redirect.
                        if (context.Request.Path.StartsWithSegments("/api"))
                        {
                            // API callers get a bare 401 instead of the HTML login page. Paths
                            // here are already relative to any path base.
                            context.Response.StatusCode = 401;
                        }
                        else if (context.Request.Path.StartsWithSegments("/app"))
                        {
                            // "/app" requests are treated the same as "/api" requests.
                            context.Response.StatusCode = 401;
                        }
                        else
                        {
                            // Every other path goes to the login page, with the original URL in
                            // the ReturnUrl parameter.
                            context.Response.Redirect(context.RedirectUri);
                        }

                        return Task.CompletedTask;
                    }
                };
            });

            // Configure authorization and authentication
            services.AddControllers(options =>
                {
                    // These filters apply to every controller action.
                    options.Filters.Add<NoCacheHeaderFilter>();

                    if (!string.IsNullOrEmpty(Settings.TenantId))
                    {
                        options.Filters.AddService<CheckTenantIdHeader>();
                    }

                    // SslPort is set to the listener port so that RequireHttps redirects to the
                    // same port Kestrel listens on. For non-GET requests over HTTP,
                    // RequireHttpsAttribute returns 403 instead of redirecting.
                    if (Settings.WebServerUseHttps())
                    {
                        // Redirect to HTTPS
                        options.SslPort = Settings.WebServerPort;
                        options.Filters.Add(new RequireHttpsAttribute());
                    }
                })
                .AddRazorOptions(options =>
                {
                })
                .AddRazorPagesOptions(options =>
                {
                    options.RootDirectory = "/Pages";
                    // The login page must allow anonymous access, because pages are mapped with
                    // RequireAuthorization and the cookie handler sends users here.
                    options.Conventions.AllowAnonymousToPage("/Account/Login");
                })
                .AddNewtonsoftJson(json_settings =>
                {
                    // JSON is compact with camelCase property names, and NodaTime types use the
                    // Tzdb time zone provider.
                    json_settings.SerializerSettings.Formatting = Formatting.None;
                    json_settings.SerializerSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();

                    // Needed for NodaTime.
                    json_settings.SerializerSettings.ConfigureForNodaTime(DateTimeZoneProviders.Tzdb);
                })
                .AddApplicationPart(typeof(AccountController).Assembly)
                .AddApplicationPart(typeof(ConfigProfilesController).Assembly)
                .AddApplicationPart(typeof(DiscoveryController).Assembly)
                .AddApplicationPart(typeof(IdCountersController).Assembly)
                .AddApplicationPart(typeof(LicenseController).Assembly)
                .AddApplicationPart(typeof(LineItemsController).Assembly)
                .AddApplicationPart(typeof(TablesController).Assembly)
                .AddApplicationPart(typeof(UsersController).Assembly)
                .AddApplicationPart(typeof(ResourceLocksController).Assembly);

            services.AddAuthorization();

            // Replaces the default policy provider. The "/profiles" check in Configure asks this
            // provider for its default policy.
            services.AddSingleton<IAuthorizationPolicyProvider, AuthorisationPolicyProvider>();
            services.AddScoped<IAuthorizationHandler, PermissionAuthorisationHandler>();

            services.AddScoped<SeedUsersAndRoles>();
        }

        /// <summary>
        /// When the SpaProxy hosting startup variable exactly equals that value, the method returns
        /// before adding any listener, so Kestrel falls back to its usual URL configuration.
        /// </summary>
        private void ConfigureKestrel(KestrelServerOptions options)
        {
            // I am not sure this is strictly necessary but its probably better to be safe than sorry!!
            if (string.Equals(System.Environment.GetEnvironmentVariable("ASPNETCORE_HOSTINGSTARTUPASSEMBLIES"), "Microsoft.AspNetCore.SpaProxy", StringComparison.InvariantCulture))
            {
                return;
            }

            // A single certificate is loaded and shared by every listener. If the file is missing
            // or the password is wrong, the constructor throws and startup fails.
            X509Certificate2? certificate = null;
            
            // Load certificate from file
            if (Settings.WebServerUseHttps())
            {
                var cert_file = Path.Combine(new AppFolders(_context, Settings).CertificateFolderPath, Settings.SslCertificateName);
                _logger.LogInformation("Loading SSL Certificate from file '" + cert_file + "'");
                certificate = new X509Certificate2(cert_file, Settings.SslCertificatePassword, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
            }

            // An address family counts as available when at least one interface that is Up
            // supports it. For example, if no Up interface supports IPv6, have_ipv6 stays false
            // and the IPv6 listener is skipped with a warning.
            var ifaces = NetworkInterface.GetAllNetworkInterfaces();
            var have_ipv4 = false;

            var have_ipv6 = false;
            foreach (var iface in ifaces)
            {
                var supports_ipv4 = iface.Supports(NetworkInterfaceComponent.IPv4);
                var supports_ipv6 = iface.Supports(NetworkInterfaceComponent.IPv6);

                _logger.LogDebug("Network Interface '{0}' OperationalStatus={1} SupportsIPv4={2} SupportsIPv6={3}", iface.Description, iface.OperationalStatus, supports_ipv4, supports_ipv6);

                if (iface.OperationalStatus == OperationalStatus.Up)
                {
                    have_ipv4 |= supports_ipv4;
                    have_ipv6 |= supports_ipv6;
                }
            }

            // Runs once for each listener. With HTTPS off, nothing is configured, so the listener
            // serves plain HTTP.
            void configure_listen_options(ListenOptions listen_options)
            {
                if (Settings.WebServerUseHttps())
                {
                    listen_options.UseHttps(new Microsoft.AspNetCore.Server.Kestrel.Https.HttpsConnectionAdapterOptions()
                    {
                        ServerCertificate = certificate,
                        SslProtocols = System.Security.Authentication.SslProtocols.Tls11 | System.Security.Authentication.SslProtocols.Tls12 | System.Security.Authentication.SslProtocols.Tls13,
                    });
                }
            }

            void add_kestrel_listener(System.Net.IPAddress address)
            {
                _logger.LogInformation($"Adding listener for address: {address}:{Settings.WebServerPort}");
                options.Listen(address, Settings.WebServerPort, configure_listen_options);
            }

            if (Settings.WebServerHostname.ToLowerInvariant() == "localhost")
            {
                if (Settings.ListenIpv4)
                {
                    if (have_ipv4)
                    {
                        add_kestrel_listener(System.Net.IPAddress.Loopback);
                    }
                    else
                    {
                        _logger.LogWarning("IPv4 loopback is not available");
                    }
                }

                if (Settings.ListenIpv6)
                {
                    if (have_ipv6)
                    {
                        add_kestrel_listener(System.Net.IPAddress.IPv6Loopback);
                    }
                    else
                    {
                        _logger.LogWarning("IPv6 loopback is not available");
                    }
                }
            }
            else
            {
                if (Settings.ListenIpv4)
                {
                    if (have_ipv4)
                    {
                        add_kestrel_listener(System.Net.IPAddress.Any);
                    }
                    else
                    {
                        _logger.LogWarning("IPv4 any is not available");
                    }
                }

                if (Settings.ListenIpv6)
                {
                    if (have_ipv6)
                    {
                        add_kestrel_listener(System.Net.IPAddress.IPv6Any);
                    }
                    else
                    {
                        _logger.LogWarning("IPv6 any is not available");
                    }
                }
            }
        }

        /// <summary>
        /// The stored migration number must not exceed 2000; a larger one throws and stops startup.
        /// Otherwise the database module migrates from the stored number, and 2000 is then saved.
        /// For example, a stored 1500 migrates from 1500 and saves 2000, while a stored 2000 still
        /// calls the module with 2000.
        /// </summary>
        public static void DoMigrations(ILogger logger, SettingsManager settings_manager, IDatabaseModule database_module, IServiceProvider service_provider)
        {
            int latest_migration_number = 2000;

            logger.LogDebug("Running database updates.");
            int migration_nr = settings_manager.Cache.MigrationNumber;

            if (latest_migration_number < migration_nr)
            {
                logger.LogCritical("Attempting to run old server version ({0}) against newer data version ({1}) is not supported and may fail.", latest_migration_number, migration_nr);
                throw new Exception($"Attempting to run old server version ({latest_migration_number}) against newer data version ({migration_nr}) is not supported and may fail.");
            }

            database_module.DoMigrations(service_provider, migration_nr);

            logger.LogDebug("Successfully upgraded data from version {0} to version {1}.", migration_nr, latest_migration_number);
            // The number is saved only after the migration returns. If the migration throws, the
            // old number stays and the next start tries again from it.
            settings_manager.Cache.MigrationNumber = latest_migration_number;
            settings_manager.SerialiseAndSave();
        }

        /// <summary>
        /// The provider name must match exactly, including case. A null or unknown name throws
        /// NotSupportedException. The SQLite module is created without the connection string, while
        /// the SQL Server module receives it.
        /// </summary>
        private static IDatabaseModule CreateDatabaseModule(ILogger logger, IConfiguration configuration)
        {
            var conn_str = configuration.GetValue<string>("ConnectionStrings:DefaultConnection:ConnectionString");
            var db_provider = configuration.GetValue<string>("ConnectionStrings:DefaultConnection:ProviderName");
            logger.LogInformation("Database Provider Name = '{ProviderName}", db_provider);

            IDatabaseModule result = db_provider switch
            {
                "Microsoft.EntityFrameworkCore.Sqlite" => new SqliteModule(),
#pragma warning disable CS0162, CA1416
                "Microsoft.EntityFrameworkCore.SqlServer" => new SqlServerModule(conn_str),
#pragma warning restore CS0162, CA1416
                _ => throw new NotSupportedException($"Database provider '{db_provider}' is not supported")
            };

            return result;
        }
    }
}
