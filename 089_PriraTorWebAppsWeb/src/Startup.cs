/*
 * Configures the ASP.NET Core host: it registers MVC, JSON, CORS, authentication, authorization,
 * OpenAPI and health checks, builds the HTTP pipeline, and loads Autofac modules. Authentication
 * is driven by the "Authentication" configuration section. getDefaultScheme picks the default
 * scheme, and bootstrapAuthentication registers one handler per child of "Providers". getSchemes
 * lists the default scheme, plus Cookies and "API Key" where they apply, and the default policy
 * and the key-based policies authenticate against that list. The runtime calls ConfigureServices
 * and ConfigureContainer before Configure, which then orders middleware so that forwarded headers
 * and the path base take effect before authentication and endpoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Claims;
using System.Threading.Tasks;
using Autofac;
using Autofac.Core;
using PriraTor.WebApps.Core.Extensions;
using PriraTor.WebApps.Connectors;
using PriraTor.WebApps.Core;
using PriraTor.WebApps.Session;
using PriraTor.WebApps.Web.Authentication;
using PriraTor.WebApps.Web.Authentication.ApiKey;
using PriraTor.WebApps.Web.Authorization;
using PriraTor.WebApps.Web.Authorization.Requirements;
using PriraTor.WebApps.Web.Session;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.HttpOverrides;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Rewrite;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Serialization;
using NodaTime;
using NSwag;
using NSwag.Generation.Processors.Security;
using PriraTor.WebApps.Administration.API;
using PriraTor.WebApps.Administration.API.Controllers;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.App.Forms.API;
using PriraTor.WebApps.App.Indexing.API;
using PriraTor.WebApps.App.Monitoring.API.Controllers;
using PriraTor.WebApps.Account.API;
using PriraTor.WebApps.Account.API.Controllers;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Account.UserAudit;
using PriraTor.WebApps.App.Forms.API.Controllers;
using PriraTor.WebApps.App.Indexing.API.Controllers;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.Swagger;
using PriraTor.WebApps.Seedwork.API.Validators;
using PriraTor.WebApps.Web.API;
using PriraTor.WebApps.Web.API.MediaTypeFormatters;
using PriraTor.WebApps.Web.Authorization.NorvetraAuthorization;
using PriraTor.WebApps.Web.Authorization.ForceAuthenticationMode;
using PriraTor.WebApps.Web.Configuration;
using PriraTor.WebApps.Web.Controllers;
using PriraTor.WebApps.Web.Health;
using PriraTor.WebApps.Web.Helpers;
using PriraTor.WebApps.Web.Models.Shared.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Vue;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.Extensions.Primitives;
using Serilog;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using IFilterMetadata = Microsoft.AspNetCore.Mvc.Filters.IFilterMetadata;
using PriraTor.WebApps.Authentication;
using IAuthenticationService = PriraTor.WebApps.Authentication.IAuthenticationService;
using HeaderNames = Microsoft.Net.Http.Headers.HeaderNames;

namespace PriraTor.WebApps.Web
{
    /// <summary>
    /// Host startup class; every authentication and pipeline choice below is read from the injected
    /// IConfiguration, so changes in configuration change the registered schemes and middleware.
    /// </summary>
    public class Startup
    {
        /// <summary>
        /// Both values are stored before any other method runs because ConfigureServices,
        /// ConfigureContainer and Configure all read Configuration.
        /// </summary>
        public Startup(IConfiguration configuration, IHostEnvironment environment)
        {
            Configuration = configuration;
            Environment = environment;

            // Logging is configured from the same configuration here, before any service
            // registration or middleware setup takes place.
            LoggerConfiguration.Configure(Configuration);
        }

        /// <summary>
        /// Read at registration time and also registered as a singleton (services and Autofac) so
        /// other components can receive it by injection.
        /// </summary>
        public IConfiguration Configuration { get; }
        public ILifetimeScope AutofacContainer { get; }

        // This method gets called by the runtime. Use this method to add services to the container.
        // For more information on how to configure your application, visit https://go.microsoft.com/fwlink/?LinkID=398940
        public void ConfigureServices(IServiceCollection services)
        {
            //The healthchecks are constructed at startup
            var healthCheckBuilder = services.AddHealthChecks();
            // The checks added to this builder are exposed at the "/health" endpoint mapped at the
            // end of Configure.
            HealthCheck.AddDatabaseHealthChecks(healthCheckBuilder);
            
            // Registers controllers and views together; the options lambda adds filters that apply
            // globally to every MVC action.
            var mvcBuilder = services.AddControllersWithViews(options =>
                {
                    // Exception and validation filters are global, so every controller, including
                    // those from the extra assemblies below, gets them.
                    options.Filters.Add<HttpResponseExceptionFilter>();
                    options.Filters.Add<FluentValidationFilter>(); // Global Model Validation, in addition to already registered DI validators
                    // Inserting at index 0 puts this formatter ahead of the default JSON
                    // formatters, so content negotiation tries it first.
                    options.OutputFormatters.Insert(0, new RicohJsonFormatter()); // Ricoh devices really need a JSON formatter that only has application/json in its supported content types

                    // A global no-store, location-none cache setting stops MVC responses from
                    // being cached; static files set their own Cache-Control header in Configure,
                    // because they are served before MVC.
                    options.Filters.Add(new ResponseCacheAttribute
                    {
                        NoStore = true,
                        Location = ResponseCacheLocation.None
                    });
                })
                .ConfigureApplicationPartManager(manager =>
                {
                    // Each AssemblyPart makes controllers and views in another assembly
                    // discoverable; a controller placed in an assembly not listed here would not
                    // be routed.
                    manager.ApplicationParts.Add(new AssemblyPart(Assembly.GetAssembly(typeof(AccountController))));
                    manager.ApplicationParts.Add(new AssemblyPart(Assembly.GetAssembly(typeof(AdministrationPagesController))));
                    manager.ApplicationParts.Add(new AssemblyPart(Assembly.GetAssembly(typeof(IndexingController))));
                    manager.ApplicationParts.Add(new AssemblyPart(Assembly.GetAssembly(typeof(MonitoringController))));
                    manager.ApplicationParts.Add(new AssemblyPart(Assembly.GetAssembly(typeof(FormsController))));
                    manager.ApplicationParts.Add(new AssemblyPart(Assembly.GetAssembly(typeof(SearchController))));
                })
                .AddNewtonsoftJson(options =>
                {
                    // Keeps dictionary keys as written while other property names are camel-cased;
                    // see the nested resolver at the end of the class.
                    options.SerializerSettings.ContractResolver = new CamelCaseExceptDictionaryKeysResolver();
                    // Enums are serialized as camel-cased strings instead of numbers, e.g. a
                    // member named ReadOnly becomes "readOnly".
                    options.SerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter
                        { NamingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy() });
                });

            // Named CORS policy for cross-origin callers; it only takes effect because Configure
            // calls UseCors with the same name.
            services.AddCors(options =>
            {
                // AllowCredentials works here only because a specific origin is listed; the CORS
                // library rejects credentials combined with any-origin.
                options.AddPolicy("OutlookAddinPolicy",
                    policy =>
                        policy.WithOrigins("https://addin-cdn.example")
                            .WithHeaders("X-API-KEY", "Content-Type", "Accept")
                            .WithMethods("GET", "POST", "OPTIONS")
                            .AllowCredentials());
            });

            // Authentication schemes must be registered before the policies below refer to them by
            // name through getSchemes.
            bootstrapAuthentication(services);

            //Custom Policy base handlers must be registered here to intercept requirements for policies (as opposed to authz in AttributeController)
            services.AddAuthorization(options =>
            {
                // Default policy checks for authenticated user
                options.DefaultPolicy = new AuthorizationPolicyBuilder(getSchemes().ToArray())
                    .RequireAuthenticatedUser()
                    .Build();

                // No schemes are set on this policy, so it authenticates with the default
                // authentication scheme only, not with the API key.
                options.AddPolicy("administrator", builder =>
                {
                    builder.AddRequirements(new AdministrativeUserRequirement());
                    builder.RequireAuthenticatedUser();
                });
                // Adding getSchemes lets a request authenticated by the API key scheme satisfy
                // this policy, not just cookie or external sign-in.
                options.AddPolicy("AdminAccessKey", builder =>
                {
                    builder.AddAuthenticationSchemes(getSchemes().ToArray());
                    builder.AddRequirements(new AdminServiceKeyUserRequirement());
                    builder.RequireAuthenticatedUser();
                });
                // No RequireAuthenticatedUser here, so whether anonymous requests pass depends
                // only on the handler for NorvetraAuthorizeRequirement.
                options.AddPolicy("NorvetraAuthorize", builder =>
                {
                    builder.AddAuthenticationSchemes(getSchemes().ToArray());
                    builder.AddRequirements(new NorvetraAuthorizeRequirement());
                });

                // TryParse leaves the value false when the setting is missing or not a boolean, so
                // force mode is enabled only by an explicit "true".
                bool.TryParse(Configuration.GetSection("HostingOptions:ForceAuthenticationMode")?.Value, out var forceAuthenticationValue);
                if (forceAuthenticationValue)
                {
                    // This static flag is set inside the authorization options lambda, so it is
                    // set when those options are first built, not while ConfigureServices runs.
                    ForceAuthenticationMode.IsInForceAuthenticationMode = true;
                }

                // The policy is registered whether force mode is on or off; its requirement
                // handler decides what the flag means.
                options.AddPolicy("ForceAuthenticationMode", builder =>
                {
                    builder.AddRequirements(new ForceAuthenticationModeRequirement());
                });
            });

            // Transient: a new handler instance is created each time the authorization service
            // asks for handlers.
            services.AddTransient<IAuthorizationHandler, UserInOtherAdminsRequirementHandler>();

            // Consent is reported as needed for every request, so non-essential cookies are
            // withheld until consent is given.
            services.Configure<CookiePolicyOptions>(options =>
            {
                // This lambda determines whether user consent for non-essential cookies is needed for a given request.
                options.CheckConsentNeeded = context => true;
                // SameSite None as the minimum lets cookies be sent on cross-site requests such as
                // those allowed by the CORS policy.
                options.MinimumSameSitePolicy = SameSiteMode.None;
            });

            // Register the Swagger generator, defining one or more Swagger documents
            services.AddOpenApiDocument(settings =>
            {
                // Adjusts the documented content type of operations that return files.
                settings.OperationProcessors.Add(new FileResultContentTypeOperationFilter());
                settings.Description = "PriraTor WebApps API 3.10.0";
                settings.Title = "PriraTor WebApps API";
                // Describes the X-API-KEY header in the OpenAPI document so the Swagger UI can
                // send it.
                settings.AddSecurity("API Key", new OpenApiSecurityScheme
                {
                    Type = OpenApiSecuritySchemeType.ApiKey,
                    In = OpenApiSecurityApiKeyLocation.Header,
                    Name = "X-API-KEY",
                    Scheme = "Key",
                    Description = "Provided API Key. Must be enabled by the server"
                });
                // The scheme name passed here must match the name given to AddSecurity above, or
                // operations get no security requirement.
                settings.OperationProcessors.Add(new OperationSecurityScopeProcessor("API Key"));

                // Adds JSON schemas for the two listed field model types to the generated
                // document.
                settings.DocumentProcessors.Add(new AddJsonTypeSchemaDocumentProcessor(new[] {typeof(ItemMetaDataField), typeof(VueLookupGridFieldModel)}));
            });

            services.Configure<RazorViewEngineOptions>(options =>
            {
                // {1} is the controller and {0} the view, so view "Index" of controller "Forms" is
                // also searched at /Views/Apps/Forms/Index.cshtml.
                options.ViewLocationFormats.Add("/Views/Apps/{1}/{0}" + RazorViewEngine.ViewExtension);
            });

            //For when we want to explicitly inject configuration somewhere
            services.AddSingleton<IConfiguration>(Configuration);

            // The hosted service is started by the host when the application starts and stopped
            // when it shuts down.
            services.AddHostedService<WebAppsHostedService>();
        }

        /// <summary>
        /// Assigned in the constructor and not changed afterwards.
        /// </summary>
        public IHostEnvironment Environment { get; }

        /// <summary>
        /// Yields scheme names in order. For example, Providers {WsFederation} gives
        /// "WsFederation", then "Cookies", then "API Key"; Providers {Negotiate} gives "Negotiate"
        /// and "API Key" with no Cookies.
        /// </summary>
        private IEnumerable<string> getSchemes()
        {
            var authConfiguration = Configuration.GetSection("Authentication");
            // The default scheme always comes first and is the one the authorization middleware
            // tries first.
            var defaultScheme = getDefaultScheme(Configuration.GetSection("Authentication"));
            yield return defaultScheme;
            // Cookies is added unless it is already the default or the default is Negotiate, which
            // does not use the cookie handler.
            if (defaultScheme != CookieAuthenticationDefaults.AuthenticationScheme && defaultScheme != "Negotiate")
                yield return CookieAuthenticationDefaults.AuthenticationScheme;
            // "API Key" is included unless the Authentication section exists with EnableApiKey set
            // to false; this is the same condition used to register the handler at the end of
            // bootstrapAuthentication.
            if (!authConfiguration.Exists()
                || authConfiguration.Exists() && authConfiguration.GetValue("EnableApiKey", true))
                yield return "API Key";
        }

        /// <summary>
        /// Registers one authentication handler per child of Authentication:Providers and sets the
        /// default and challenge schemes to match.
        /// </summary>
        private void bootstrapAuthentication(IServiceCollection services)
        {
            var authConfiguration = Configuration.GetSection("Authentication");
            var providers = authConfiguration.GetSection("Providers");
            var cookieDefaults = authConfiguration.GetSection("CookieDefaults");
            var authenticationBuilder = services.AddAuthentication(options =>
            {
                // This default is overridden below whenever an external sign-in provider is
                // present.
                options.DefaultScheme = getDefaultScheme(authConfiguration);
                // External providers sign in to the cookie scheme, so Cookies becomes the default
                // and the provider becomes the challenge; WsFederation wins when both it and
                // OpenIdConnect are configured.
                if (providers.GetChildren().Any(section => section.Key == "WsFederation"))
                {
                    options.DefaultScheme = "Cookies";
                    options.DefaultChallengeScheme = "WsFederation";
                }
                else if (providers.GetChildren().Any(section => section.Key == "OpenIdConnect"))
                {
                    options.DefaultScheme = "Cookies";
                    options.DefaultChallengeScheme = "OpenIdConnect";
                }
            });
            // With no providers configured, the application falls back to plain cookie
            // authentication on the forms login page.
            if (!providers.Exists() || !providers.GetChildren().Any())
            {
                addCookie(authenticationBuilder, cookieDefaults, Configuration);
            }
            else
            {
                // Switch keys are matched case-sensitively, so an unlisted spelling such as
                // "COOKIE" or an unknown key registers nothing.
                foreach (var provider in providers.GetChildren())
                {
                    switch (provider.Key)
                    {
                        case "Cookie":
                        case "cookie":
                        case "Cookies":
                            // The Cookie provider is skipped when WsFederation or OpenIdConnect is
                            // configured, because those branches register the Cookies scheme
                            // themselves.
                            if (!providers.GetChildren().Any(section => section.Key == "WsFederation" || section.Key == "OpenIdConnect"))
                                addCookie(authenticationBuilder, cookieDefaults, Configuration);
                            break;
                        case "WsFederation":
                            // All WsFederation options are bound directly from this provider's
                            // configuration section.
                            authenticationBuilder.AddWsFederation(options => provider.Bind(options));
                            // The parameterless AddCookie registers the "Cookies" scheme that
                            // WsFederation signs into by default. When WsFederation is configured,
                            // the Cookie provider does not register its own cookie scheme.
                            authenticationBuilder.AddCookie();
                            break;
                        case "Negotiate":
                            // Negotiate options are bound from the section, and a claims
                            // transformation is added that runs whenever a principal is
                            // authenticated.
                            authenticationBuilder.AddNegotiate(options => provider.Bind(options));
                            services.AddSingleton<IClaimsTransformation, NtlmClaimsTransform>();
                            break;
                        case "OpenIdConnect":
                            // The OpenIdConnect sign-in needs a Cookies scheme, so the cookie
                            // handler is added with the OpenID login path.
                            addOpenIdConnect(authenticationBuilder, provider);
                            addCookie(authenticationBuilder, cookieDefaults, Configuration, true);
                            services.AddSingleton<IClaimsTransformation, NtlmClaimsTransform>();
                            break;
                    }
                }
            }

            // AddApiKey is called with a null argument; whether the key scheme exists at all
            // depends only on EnableApiKey.
            if (!authConfiguration.Exists()
              || authConfiguration.Exists() && authConfiguration.GetValue("EnableApiKey", true))
                authenticationBuilder.AddApiKey(null);
        }

        /// <summary>
        /// Registers the OpenIdConnect handler from the provider section, adding claim mappings,
        /// sign-out token hints and admin role claims on top of the bound options.
        /// </summary>
        private static AuthenticationBuilder addOpenIdConnect(AuthenticationBuilder authenticationBuilder, IConfigurationSection provider)
        {
            return authenticationBuilder.AddOpenIdConnect(options =>
            {
                // Binding comes first so the fixed SignInScheme below overrides anything set in
                // configuration.
                provider.Bind(options);
                // The external sign-in result is always written to the Cookies scheme, which must
                // be registered with the same name.
                options.SignInScheme = "Cookies";

                var tokenValidationSettings = provider.GetSection("TokenValidationParameters");
                if (tokenValidationSettings.Exists() && tokenValidationSettings.GetChildren().Any())
                {
                    foreach (var pair in tokenValidationSettings.GetChildren())
                    {
                        var tokenValidationParameters =
                            new Microsoft.IdentityModel.Tokens.TokenValidationParameters();
                        tokenValidationParameters.GetType().GetProperty(pair.Key)
                            ?.SetValue(tokenValidationParameters, pair.Value, null);
                    }
                }

                // Each pair under ClaimActions maps a JSON key from user info to a claim type,
                // with the dictionary key as claim type and the value as JSON key.
                foreach (var (key, value) in provider.GetSection("ClaimActions").Get<Dictionary<string, string>>().OrEmptyIfNull())
                {
                    options.ClaimActions.MapJsonKey(key, value);
                }

                // The id token can be read back only when SaveTokens stores tokens in the
                // authentication properties, so the hint is wired up only in that case.
                if (options.SaveTokens)
                {
                    options.Events.OnRedirectToIdentityProviderForSignOut += async context =>
                    {

                        var message = context.ProtocolMessage;
                        // The saved id token is sent as id_token_hint so the identity provider can
                        // identify which session to end.
                        var idToken = await context.HttpContext.GetTokenAsync("id_token");
                        message.IdTokenHint = idToken;
                    };
                }

                options.Events.OnTicketReceived = context =>
                {
                    // This identity is the principal's own object, so claims added to it appear on
                    // context.Principal, which later becomes the cookie ticket.
                    var identity = (ClaimsIdentity) context.Principal.Identity;
                    var authService = context.HttpContext.RequestServices.GetService<IAuthenticationService>();
                    if (authService != null && authService.UserIsAdmin(context.Principal))
                    {
                        // A principal wrapping the same identity is passed to the service; admins
                        // receive one of two role claims depending on the result.
                        if (authService.CanOnlyEditOwner(new ClaimsPrincipal(identity)))
                        {
                            identity.AddClaim(new Claim(ClaimsIdentity.DefaultRoleClaimType,
                                "http://norvetra.prirator.com.au/security/roles/administratorEditOwner"));
                        }
                        else
                        {
                            identity.AddClaim(new Claim(ClaimsIdentity.DefaultRoleClaimType,
                                "http://norvetra.prirator.com.au/security/roles/administrator"));
                        }
                    }

                    //Set the Session after all claims have been added
                    var session = context.HttpContext.RequestServices.GetService<ISessionService>()
                        .Initiate(context.Principal);
                    // The session id is attached to the current HttpContext so later code in this
                    // request can use it.
                    context.HttpContext.SetSessionId(session);
                    // Nothing in the handler is awaited, so it returns a completed task.
                    return Task.CompletedTask;
                };
            });
        }

        /// <summary>
        /// Picks the default scheme from the Providers children. No providers gives Cookies; one
        /// provider gives its key, with any casing of "cookie" mapped to Cookies; several providers
        /// give DefaultProvider, falling back to the first key, mapped the same way. For example,
        /// Providers {Negotiate, Cookie} without DefaultProvider yields "Cookies".
        /// </summary>
        private string getDefaultScheme(IConfiguration configuration)
        {
            var providers = configuration.GetSection("Providers")?.GetChildren()?.ToList();
            if (providers == null || !providers.Any()) return CookieAuthenticationDefaults.AuthenticationScheme;

            if (providers.Count == 1)
            {
                return providers.First().Key != null &&
                       string.Equals(providers.First().Key, "cookie", StringComparison.InvariantCultureIgnoreCase)
                    ? CookieAuthenticationDefaults.AuthenticationScheme
                    : providers.First().Key;
            }

            // configuration here is the Authentication section, so this reads
            // Authentication:DefaultProvider; its value is not case-mapped, so a configured
            // "cookie" is returned unchanged.
            return configuration["DefaultProvider"] ??
                   (string.Equals(providers.First().Key, "cookie", StringComparison.InvariantCultureIgnoreCase)
                       ? CookieAuthenticationDefaults.AuthenticationScheme
                       : providers.First().Key);
        }

        /// <summary>
        /// Registers the "Cookies" scheme; isOpenId only changes the login path that
        /// unauthenticated page requests are sent to.
        /// </summary>
        private static void addCookie(AuthenticationBuilder authenticationBuilder,
            IConfigurationSection cookieDefaults, IConfiguration configuration, bool isOpenId = false)
        {
            authenticationBuilder.AddCookie(options =>
            {
                // The default is true, so tickets are kept in the server-side memory store unless
                // this setting is explicitly false.
                if (configuration.GetValue<bool>("Development:SessionStore:MemoryCacheTicketStore", true))
                {
                    options.SessionStore = new MemoryCacheTicketStore();
                }

                // An empty or missing Name keeps the framework's default cookie name.
                var authCookieName = cookieDefaults.GetValue<string>("Name");
                if (!string.IsNullOrEmpty(authCookieName))
                {
                    options.Cookie.Name = authCookieName;
                }

                if (isOpenId)
                {
                    // OpenID sign-in starts at /Account/Login; every other cookie setup uses the
                    // forms login page.
                    options.LoginPath = new PathString("/Account/Login");
                }
                else
                {
                    options.LoginPath = new PathString("/Account/LoginForms");
                }

                options.LogoutPath = new PathString("/Account/Logout");

                // Runs after each cookie sign-in: it updates the profile, writes a login record,
                // then notifies the authentication service, in that order.
                options.Events.OnSignedIn += async context =>
                {
                    // Sign-ins with the admin access key authentication type skip the profile
                    // update and the login notification, but still get a login record.
                    var isServiceKeyUser = context.Principal.Identity.AuthenticationType == "http://norvetra.prirator.com.au/security/authenticationTypes/adminAccessKey";
                    if (!isServiceKeyUser)
                        await context.HttpContext.RequestServices.GetService<IProfileService>().CreateOrUpdate(context.Principal);
                    // Null-conditional access leaves the address null when no connection address
                    // is available.
                    var ipAddress = context.HttpContext?.Connection?.RemoteIpAddress?.ToString();
                    string userAgent = "";
                    // If the User-Agent header is absent, TryGetValue leaves an empty value, so an
                    // empty string is recorded.
                    StringValues userAgentString = "";
                    context.HttpContext?.Request?.Headers.TryGetValue("User-Agent", out userAgentString);
                    userAgent = userAgentString.ToString();

                    await context.HttpContext.RequestServices.GetService<IUserLoginService>()
                        .AddLoginRecord(context.Principal, ipAddress, userAgent);

                    if (!isServiceKeyUser)
                    {
                        var apiAuthenticationService = context.HttpContext.RequestServices.GetService<IAuthenticationService>();
                        await apiAuthenticationService.UserLoggedIn(context.Principal);
                    }
                };

                //redirect  to login
                options.Events.OnRedirectToLogin = context =>
                {
                    // Requests under /api get a bare 401 instead of an HTML redirect, so API
                    // clients see the failure directly.
                    if (context.Request.Path.StartsWithSegments("/api"))
                    {
                        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    }
                    else
                    {
                        context.Response.Redirect(context.RedirectUri);
                    }

                    return Task.CompletedTask;
                };
            });
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        // ReSharper disable once UnusedMember.Global
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env, ILogger<Startup> logger)
        {
            // When set, UsePathBase removes this prefix from the request path, so routing and the
            // path checks below see paths without it.
            var priraTorBasePath = Configuration.GetValue<string>("HostingOptions:BasePath");
            if (!string.IsNullOrEmpty(priraTorBasePath))
            {
                app.UsePathBase(priraTorBasePath);
            }

            // The connectors manager is resolved once in a short-lived scope so it is constructed
            // at startup; GetRequiredService throws here if it is not registered.
            using (var scope = app.ApplicationServices.CreateScope())
            {
                scope.ServiceProvider.GetRequiredService<IConnectorsManager>();
            }

            // Forwarded headers are applied early so that scheme, host and client IP are correct
            // for HTTPS redirection, logging and sign-in records.
            configureUseForwardedHeaders(app, logger);

            if (env.IsDevelopment())
            {
#pragma warning disable ASP0014 // Use the endpoint router with an explicit UseEndpoints call for better composability
                // The developer exception page shows full exception details and is only used in
                // the Development environment.
                app.UseDeveloperExceptionPage();
#pragma warning restore ASP0014 // Use the endpoint router with an explicit UseEndpoints call for better composability
            }
            else
            {
                // Outside development, unhandled exceptions re-execute /Error, and HSTS tells
                // browsers to use HTTPS only.
                app.UseExceptionHandler("/Error");
                app.UseHsts();
            }

            var restrictUploadSize = Configuration.GetValue<bool?>("HostingOptions:RestrictUploadSize");
            // The limit applies when the setting is true or missing; only an explicit false turns
            // it off.
            if (restrictUploadSize == true || !restrictUploadSize.HasValue)
            {
                // 104857600 is 100 × 1024 × 1024 bytes; a request declaring Content-Length
                // 104857601 gets a 413 response.
                var maxFileSize = Configuration.GetValue<long?>("HostingOptions:RestrictUploadSizeBytes") ??
                                  104857600L; // Defaults to 100MB
                app.Use(async (context, next) =>
                {
                    // Buffering lets later code read the body more than once; a request without
                    // Content-Length compares as not greater and is let through.
                    context.Request.EnableBuffering();
                    if (context.Request.ContentLength > maxFileSize)
                    {
                        context.Response.StatusCode = StatusCodes.Status413PayloadTooLarge;
                        await context.Response.WriteAsync("File size exceeds the allowed limit.");
                        return;
                    }
                    await next();
                });
            }

            // Error status codes without a body re-execute /Error, e.g. a 404 becomes
            // /Error?statusCode=404.
            app.UseStatusCodePagesWithReExecute("/Error", "?statusCode={0}");
            app.UseHttpsRedirection();

            // For serving static files.  Requests prefix hashes in order to manage client cache.
            var provider = new FileExtensionContentTypeProvider();
            // Unknown extensions are not served by the static file middleware, so .ftl files need
            // this explicit mapping.
            provider.Mappings[".ftl"] = "text/plain";

            // Strips a leading 40-hex-character prefix, so "<40 hex chars>/js/app.js" is served as
            // "js/app.js"; changing the prefix changes the URL, which defeats client caches.
            var rewriterOptions = new RewriteOptions()
                .AddRewrite("^([0-9a-f]{40})/(.+)$", "$2", skipRemainingRules: true);

            // The rewriter must run before static files so the stripped path is the one that gets
            // looked up.
            app.UseRewriter(rewriterOptions);
            app.UseStaticFiles(new StaticFileOptions
            {
                OnPrepareResponse = context =>
                {
                    // Static files may be cached for 60 seconds; the global no-store filter does
                    // not reach them because they never reach MVC.
                    context.Context.Response.Headers[HeaderNames.CacheControl] = "public,max-age=60";
                },
                ContentTypeProvider = provider
            });

            app.UseOpenApi(); // serve OpenAPI/Swagger documents

            app.UseSwaggerUi(); // serve Swagger UI

            // Routing before CORS, session and auth lets those middlewares see the selected
            // endpoint and its metadata.
            app.UseRouting();
            // Every routed request gets the named CORS policy.
            app.UseCors("OutlookAddinPolicy");
            // Runs before authentication, so it sees requests before the user is established.
            app.UseNorvetraSessionMiddleware();

            // Authentication must come before authorization so that policies are evaluated against
            // the signed-in user.
            app.UseAuthentication();
            app.UseAuthorization();
            // The signed-in user's own queues of the indexing pages (LegacyQueueCreationFacade, one for the app, runs at
            // most every five minutes a user and again once a page changes).
            app.Use(async (context, next) =>
            {
                // Runs for every request that gets past authorization, including anonymous ones
                // and health checks, so context.User may be unauthenticated.
                await context.RequestServices.GetRequiredService<Helpers.Apps.Indexing.LegacyQueueCreationFacade>().CreateQueuesForUser(context.User);
                await next();
            });

            // Attribute-routed controllers and the conventional route are mapped together; a URL
            // with no match for either falls back to Home/Index defaults.
            app.UseEndpoints(endpoints =>
            {
                endpoints.MapHealthChecks("/health");
                endpoints.MapControllers();
                endpoints.MapControllerRoute("default", "{controller=Home}/{action=Index}/{id?}");
            });
        }

        /// <summary>
        /// Forwarding and debug request logging are each turned on by their own flag under
        /// ForwardedHeadersOptions; both are off when the section is missing.
        /// </summary>
        private void configureUseForwardedHeaders(IApplicationBuilder app, ILogger<Startup> logger)
        {
            var forwardedHeadersSettings = Configuration.GetSection("ForwardedHeadersOptions");
            if (forwardedHeadersSettings.Exists() && forwardedHeadersSettings.GetValue<bool>("Enabled"))
            {
                logger.LogInformation("Enabling UseForwardedHeaders");
                var options = new ForwardedHeadersOptions
                {
                    ForwardedHeaders = ForwardedHeaders.XForwardedFor | ForwardedHeaders.XForwardedHost |
                                       ForwardedHeaders.XForwardedProto
                };
                // Clearing both lists removes the default loopback-only restriction, so forwarded
                // headers are accepted from any sending address.
                options.KnownNetworks.Clear(); // If you know the network CIDR, you can set it
                options.KnownProxies.Clear(); // If you know the proxy list, you can set it
                var allowedHosts = Configuration.GetSection("ForwardedHeadersOptions:AllowedHosts");
                if (allowedHosts.Exists())
                {
                    // Hosts are separated by semicolons, e.g. "hostA;hostB" gives two allowed host
                    // entries.
                    options.AllowedHosts = allowedHosts.Value.Split(";");
                    logger.LogInformation($"Setting UseForwardedHeaders Allowed Hosts to {allowedHosts.Value}");
                }
                app.UseForwardedHeaders(options);
            }

            // The logging middleware is added after forwarded headers, so it logs values already
            // rewritten from the proxy headers.
            if (forwardedHeadersSettings.Exists() && forwardedHeadersSettings.GetValue<bool>("RequestLogging"))
            {
                logger.LogInformation("UseForwardedHeaders request logging enabled. Please ensure debug logs are enabled to see them.");
                app.Use(async (context, next) =>
                {
                    logger.LogDebug("Request Method: {Method}", context.Request.Method);
                    logger.LogDebug("Request Scheme: {Scheme}", context.Request.Scheme);
                    logger.LogDebug("Request Path: {Path}", context.Request.Path);
                    foreach (var header in context.Request.Headers)
                    {
                        // Header names are compared case-insensitively, so any casing of
                        // Authorization, Cookie or X-API-KEY is redacted.
                        var isSensitive = string.Equals(header.Key, HeaderNames.Authorization, StringComparison.OrdinalIgnoreCase)
                                          || string.Equals(header.Key, HeaderNames.Cookie, StringComparison.OrdinalIgnoreCase)
                                          || string.Equals(header.Key, "X-API-KEY", StringComparison.OrdinalIgnoreCase);
                        logger.LogDebug("Header: {Key}: {Value}", header.Key, isSensitive ? (object) "[REDACTED]" : header.Value);
                    }
                    logger.LogDebug("Request RemoteIp: {RemoteIpAddress}", context.Connection.RemoteIpAddress);
                    await next();
                });
            }
        }
        /// <summary>
        /// Autofac hook: a temporary container scans this assembly for IModule types and builds
        /// them, so module constructors can receive IConfiguration; each module is then registered
        /// in the real builder.
        /// </summary>
        public void ConfigureContainer(ContainerBuilder builder)
        {
            var nestedContainer = new ContainerBuilder();
            var assemblies = new[] { Assembly.GetExecutingAssembly() };

            nestedContainer.RegisterInstance(Configuration).As<IConfiguration>().SingleInstance();

            // this would normally be in the container in the right project
            nestedContainer.RegisterAssemblyTypes(assemblies).Where(t => typeof(IModule).IsAssignableFrom(t.GetTypeInfo())).As<IModule>();
            // The temporary container is disposed at the end of the method, after its modules have
            // been registered in the real builder.
            using var resolvedModules = nestedContainer.Build();
            var modules = resolvedModules.Resolve<IEnumerable<IModule>>();
            foreach (var module in modules)
            {
                builder.RegisterModule(module);
            }
        }

        /// <summary>
        ///    Custom CamelCasePropertyNamesContractResolver that doesnt camelCase dictionary keys
        ///    https://github.com/JamesNK/Newtonsoft.Json/issues/431
        /// </summary>
        private class CamelCaseExceptDictionaryKeysResolver : CamelCasePropertyNamesContractResolver
        {
            /// <summary>
            /// Keeps the base camel-casing for properties but passes dictionary keys through
            /// unchanged, e.g. {"MyKey": 1} stays "MyKey" instead of "myKey".
            /// </summary>
            protected override JsonDictionaryContract CreateDictionaryContract(Type objectType)
            {
                var contract = base.CreateDictionaryContract(objectType);
                contract.DictionaryKeyResolver = propertyName => propertyName;
                return contract;
            }
        }
    }
}
