// Written for the build (not shipped; no part declares the integration web service's host): the web API
// IntegrationService hosts on IntegrationServices.BaseAddress. It answers the server's identification and the
// connectors and plug-ins its catalogue lists; calls need the service API key when one is set. The upload task
// endpoints of the integration services client (005) are not served (see the build notes).
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Common;
using PriraTor.Core.IntegrationServices;
using PriraTor.IntegrationServices.Services;
using PriraTor.Core.StartupAndExit;
using PriraTor.Server;
using PriraTor.WebServices;
using PriraTor.WebServices.Authentication.ApiKey;
using PriraTor.WebServices.Core;

namespace PriraTor.IntegrationServices;

/// <summary>
/// Only AuthenticationOptions and HostPathBase are read by Startup; the remaining values are
/// carried for the services that take this object.
/// </summary>
public sealed class ServiceConfiguration
{
    public AuthenticationOptions AuthenticationOptions { get; init; } = new();
    /// <summary>
    /// Defaults to a single worker. The day counts default to zero and the folders to empty strings
    /// when they are not set.
    /// </summary>
    public int UploadWorkerThreadCount { get; init; } = 1;
    public int DaysToKeepCompletedUploadTasks { get; init; }
    public int DaysToKeepDeletedUploadTasks { get; init; }
    public string DownloadsCacheFolder { get; init; } = string.Empty;
    public string UploadTasksFolder { get; init; } = string.Empty;
    public string WebContentFolder { get; init; } = string.Empty;
    public string WebCommonFolder { get; init; } = string.Empty;
    public string? HostPathBase { get; init; }
}

/// <summary>
/// The hosting code calls ConfigureServices before Configure, and both read the same RequiresApiKey
/// switch, so services, middleware and endpoints all agree on whether a key is needed.
/// </summary>
public sealed class Startup
{
    /// <summary>
    /// JsonSerializerDefaults.Web writes camelCase property names; the anonymous answers here
    /// already use lower-case names, so the output matches either way.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    private readonly ILogger _logger;
    private readonly IIntegrationUtils _integrationUtils;
    private readonly IFileSystemUtil _fileSystemUtil;
    private readonly ServiceConfiguration _configuration;
    private readonly ApplicationLicense _license;
    private readonly IServerIdentification _identification;
    private readonly ICatalogueFileFactory _catalogueFactory;

    public Startup(ILogger logger, IIntegrationUtils integration_utils, IFileSystemUtil file_system_util, ServiceConfiguration configuration,
        ApplicationLicense license, IServerIdentification identification, ICatalogueFileFactory catalogue_factory)
    {
        _logger = logger;
        _integrationUtils = integration_utils;
        _fileSystemUtil = file_system_util;
        _configuration = configuration;
        _license = license;
        _identification = identification;
        _catalogueFactory = catalogue_factory;
    }

    /// <summary>
    /// An empty or null ServiceApiKey turns authentication off entirely; there is no partial mode.
    /// </summary>
    private bool RequiresApiKey => !string.IsNullOrEmpty(_configuration.AuthenticationOptions.ServiceApiKey);

    public void ConfigureServices(IServiceCollection services)
    {
        // Routing is always registered because UseRouting and UseEndpoints in Configure depend on
        // it.
        services.AddRouting();
        services.AddSingleton(_integrationUtils);
        services.AddSingleton(_fileSystemUtil);
        services.AddSingleton(_configuration);
        services.AddSingleton(_identification);
        // The authentication and authorization services are added only when there is a key.
        // UseAuthentication, UseAuthorization and RequireAuthorization are used only under the
        // same condition, so they never run without these services.
        if (RequiresApiKey)
        {
            services.AddAuthentication(ApiKeyAuthenticationOptions.AuthenticationScheme)
                .AddApiKey(_configuration.AuthenticationOptions.ServiceApiKey!);
            services.AddAuthorization();
        }
    }

    public void Configure(IApplicationBuilder app)
    {
        if (!string.IsNullOrEmpty(_configuration.HostPathBase))
        {
            // The path base must come before UseRouting so the prefix is stripped first and the
            // patterns below match the remaining path.
            app.UsePathBase(_configuration.HostPathBase);
        }

        // Authentication and authorization have to sit between UseRouting and UseEndpoints to see
        // the matched endpoint and its authorization requirement.
        app.UseRouting();
        if (RequiresApiKey)
        {
            app.UseAuthentication();
            app.UseAuthorization();
        }

        app.UseEndpoints(endpoints =>
        {
            // The identification is read on every request, not captured once at startup.
            Map(endpoints, "api/server", () => new
            {
                name = _identification.Name,
                description = _identification.Description,
                instanceNumber = _identification.InstanceNumber
            });
            Map(endpoints, "api/integrations", () =>
            {
                // A new catalogue is created and loaded on each request, so the answer reflects
                // the assemblies present at that moment, at the cost of a load per call.
                var catalogue = _catalogueFactory.Create();
                catalogue.Load();
                // Only file names are returned, so the folder layout of the host is not exposed in
                // the answer.
                return new
                {
                    connectors = catalogue.ConnectorAssemblies.Select(a => System.IO.Path.GetFileName(a.FilePath)).ToList(),
                    plugins = catalogue.PluginAssemblies.Select(a => System.IO.Path.GetFileName(a.FilePath)).ToList()
                };
            });
        });
        _logger.LogInformation("Integration web API configured for server {Name}", _identification.Name);
    }

    /// <summary>
    /// Every endpoint goes through this helper, so none is left open by mistake when a key is
    /// configured.
    /// </summary>
    private void Map(IEndpointRouteBuilder endpoints, string pattern, Func<object> answer)
    {
        var builder = endpoints.MapGet(pattern, (HttpContext context) =>
        {
            var value = answer();
            context.Response.ContentType = "application/json";
            // The answer is typed as object, so serializing with value.GetType() is needed to
            // write the anonymous type's properties. Serializing as object would write an empty
            // JSON object.
            return context.Response.WriteAsync(JsonSerializer.Serialize(value, value.GetType(), JsonOptions));
        });
        if (RequiresApiKey)
        {
            builder.RequireAuthorization();
        }
    }
}
