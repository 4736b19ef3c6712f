/*
 * Provides integration code with the application context, a document-combiner factory and an
 * upload-process factory, and builds descriptions of upload plugins. The two factory properties
 * return this instance, and each Create call builds a new DocumentCombiner or UploadCommandProcess
 * that shares the logger and event notifier. For a licensed plugin, GetPluginDetails loads the
 * plugin and wraps it. It then asks the plugin for default connection and upload settings and for
 * its built-in upload fields, resets them all to defaults, and converts them through SettingMapper
 * and FieldMapper into an UploadPluginDetails. An unlicensed plugin gets only its identity,
 * version, path and flags.
 */
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Filing;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Documents;
using PriraTor.Core.Integrations.Files;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Core.Integrations.Plugins.Cache;
using PriraTor.Core.Integrations.Wrappers;
using PriraTor.Core.IntegrationServices.Commands;
using PriraTor.Core.IntegrationServices.Commands.Input;
using PriraTor.Core.IntegrationServices.Commands.Output;
using PriraTor.Core.IntegrationServices.Mapping;
using PriraTor.Core.Placeholders;
using PriraTor.Core.Tools;
using PriraTor.Documents.Abstractions;
using PriraTor.Documents.Resource;
using PriraTor.IntegrationServices;
using PriraTor.IntegrationServices.Plugins;
using PriraTor.IntegrationServices.Services;
using PriraTor.IO;
using PriraTor.Server;
using PriraTor.Server.Web;
using PriraTor.Uploads;
using AppContext = PriraTor.Core.Common.AppContext;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace PriraTor.Core.IntegrationServices;

/// <summary>
/// PriraTor integration services
/// </summary>
/// <remarks>
/// Aggregates the user and application settings for use with integrations
/// </remarks>
internal sealed class IntegrationUtils : IIntegrationUtils
{
    private readonly AppContext _appContext;
    private readonly IEventNotifier _eventNotifier;
    private readonly ILogger _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="IntegrationUtils"/> class.
    /// </summary>
    /// <param name="app_context">The app_context.</param>
    /// <param name="event_notifier">The event notifier used with event integrations.</param>
    /// <param name="logger">The logger.</param>
    public IntegrationUtils(AppContext app_context, IEventNotifier event_notifier, ILogger logger)
    {
        _appContext = app_context;
        _eventNotifier = event_notifier;
        _logger = logger;
    }

    /// <inheritdoc />
    public PriraTor.Integrations.IDocumentCombinerFactory DocumentCombinerFactory => this;

    /// <inheritdoc />
    PriraTor.Connectors.Sdk.IDocumentCombiner PriraTor.Integrations.IDocumentCombinerFactory.Create() => new DocumentCombiner(_eventNotifier, _logger);

    /// <inheritdoc />
    public IUploadCommandProcessFactory UploadCommandProcessFactory => this;

    /// <inheritdoc />
    IUploadCommandProcess IUploadCommandProcessFactory.Create() => new UploadCommandProcess(_logger);

    /// <inheritdoc />
    public IUploadPluginDetails GetPluginDetails(PriraTor.Integrations.Plugins.Plugin plugin)
    {
        // new Version throws if the plugin's version string is not a parsable version such as
        // "2.1.0". IsExternal is the inverse of CreatedByOI, and the licence is checked for the
        // upload interface only.
        UploadPluginDetails result = new()
                                     {
                                             Id = plugin.Id,
                                             DisplayName = plugin.DisplayName,
                                             Version = new Version(plugin.Version),
                                             AssemblyPath = plugin.AssemblyPath,
                                             IsExternal = !plugin.CreatedByOI,
                                             IsLicensed = plugin.CheckLicense(PluginInterfaces.Upload)
                                     };

        // The loading and querying below run only for licensed plugins. Otherwise the settings,
        // fields and field types of the result stay null.
        if (result.IsLicensed)
        {
            // The server identity from configured settings is combined with the user session
            // details to build the placeholder replacer handed to the plugin.
            PriraTor.Server.IServerIdentification server_ident = PriraTor.Core.ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings);

            PriraTor.Placeholders.PlaceholderReplacer placeholders = PlaceholderReplacerFactory.CreateSession(
                new UserSessionDetailsAdaptor(_appContext),
                server_ident,
                _logger);

            // This context has no window and no-op progress, so the plugin's default and field
            // queries run without any user interface.
            IntegrationContext context = new(
                _appContext,
                new NullWindowReference(),
                new NullItemProgressFactory(_logger),
                placeholders,
                is_routing: true);

            // Loading is a precondition for wrapping, and the plugin stays loaded after this
            // method returns.
            if (!plugin.IsLoaded)
            {
                plugin.Load();
            }

            PluginWrapper plugin_wrapper = new(plugin, _appContext.PluginServices, _logger);

            IIntegrationSettings connection_settings = plugin_wrapper.DefaultConnectionSettings(context, false);
            // Overwrites each setting's Value with its DefaultValue, so the reported values are
            // the defaults rather than any value the plugin supplied.
            SettingMapper.ApplyDefaultValues(connection_settings);

            // Only the first upload provider is described. First throws if the plugin exposes
            // none.
            IIntegrationUploadProvider upload_provider = plugin_wrapper.UploadProviders.First();

            IIntegrationSettings upload_settings = upload_provider.DefaultSettings(context, true);
            SettingMapper.ApplyDefaultValues(upload_settings);

            // An empty Root container that LoadUploadFields fills with the built-in fields, their
            // available types and the arbitrary-name flag read below.
            UploadFieldInternal root = new();
            root.FieldName = "Root";
            root.ObjectType = PriraTor.Configuration.Models.UploadFieldObjectTypes.Root;
            root.Fields = [];

            upload_provider.LoadUploadFields(context, connection_settings, upload_settings, root);
            // Clears the static value of every built-in field whose source is not StaticValue.
            FieldMapper.ApplyDefaultValues(root.Fields);

            // ToList materialises the lazily mapped sequences, so the result holds fixed lists
            // instead of re-running the mapping on each enumeration.
            result.ConnectionSettings = SettingMapper.ToSettingModels(connection_settings).ToList();
            result.UploadSettings = SettingMapper.ToSettingModels(upload_settings).ToList();
            result.BuiltinFields = FieldMapper.ToFieldModels(root.Fields).ToList();
            result.FieldTypes = root.AvailableTypes;
            result.AllowArbitraryFieldNameEntry = root.AllowArbitraryFieldNameEntry;
        }

        return result;
    }
}
