/*
 * Puts the plugin and connector managers behind one integration interface. Integration filter
 * flags are translated into each side's own filter enum. Lookups by id try plugins first, then
 * connectors, load the matching adapter on demand and wrap it in a PluginWrapper or
 * ConnectorWrapper. Static helpers compare two settings sets, load connection settings for a KFI
 * or one of its fields from a connection profile, and pick an action provider by id. Disposing the
 * manager disposes both underlying managers.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Core.Integrations.Wrappers;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Integrations.Plugins;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Integrations;

public class IntegrationManager : IDisposable
{
    private readonly IPluginContextFactory _pluginContextFactory;
    private readonly ILogger _logger;

    public IntegrationManager(PluginsManager plugins_manager, IPluginContextFactory plugin_context_factory,
        ConnectorsManager connectors_manager, ILogger logger)
    {
        Plugins = plugins_manager;
        _pluginContextFactory = plugin_context_factory;
        Connectors = connectors_manager;
        _logger = logger;
    }

    public PluginsManager Plugins { get; }
    public ConnectorsManager Connectors { get; }

    /// <summary>
    /// SupportsNone and SupportsAny are matched exactly first. Otherwise each integration flag that
    /// has a plugin counterpart is OR-ed in and the rest are dropped, e.g.
    /// ImportDocument|RoutingImport gives plugin ImportDocument alone.
    /// </summary>
    public static PluginFilters IntegrationToPluginFilter(IntegrationFilters filter)
    {
        if ((filter) == IntegrationFilters.SupportsNone)
            return PluginFilters.SupportsNone;

        if (filter == IntegrationFilters.SupportsAny)
            return PluginFilters.SupportsAny;

        var pluginFilter = PluginFilters.SupportsNone;

        if (filter.HasFlag(IntegrationFilters.SupportsImportDocument))
            pluginFilter |= PluginFilters.SupportsImportDocument;
        if (filter.HasFlag(IntegrationFilters.SupportsOutputDocument))
            pluginFilter |= PluginFilters.SupportsOutputDocument;
        if (filter.HasFlag(IntegrationFilters.SupportsKfiBrowsing))
            pluginFilter |= PluginFilters.SupportsKfiBrowsing;
        if (filter.HasFlag(IntegrationFilters.SupportsKfiValidation))
            pluginFilter |= PluginFilters.SupportsKfiBrowsing;
        if (filter.HasFlag(IntegrationFilters.SupportsUploadDocument))
            pluginFilter |= PluginFilters.SupportsUploadDocument;

        return pluginFilter;
    }

    /// <summary>
    /// Same scheme for connectors, which accept more flags. SupportsAny maps to SupportsAll, and
    /// KFI validation maps to SupportsValidateValues.
    /// </summary>
    public static ConnectorFilters IntegrationToConnectorFilter(IntegrationFilters filter)
    {
        if ((filter) == IntegrationFilters.SupportsNone)
            return ConnectorFilters.SupportsNone;

        if (filter == IntegrationFilters.SupportsAny)
            return ConnectorFilters.SupportsAll;

        var connectorFilter = ConnectorFilters.SupportsNone;

        if (filter.HasFlag(IntegrationFilters.SupportsImportDocument))
            connectorFilter |= ConnectorFilters.SupportsImportDocument;
        if (filter.HasFlag(IntegrationFilters.SupportsImportDocuments))
            connectorFilter |= ConnectorFilters.SupportsImportDocuments;
        if (filter.HasFlag(IntegrationFilters.SupportsOutputDocument))
            connectorFilter |= ConnectorFilters.SupportsOutputDocument;
        if (filter.HasFlag(IntegrationFilters.SupportsKfiBrowsing))
            connectorFilter |= ConnectorFilters.SupportsKfiBrowsing;
        if (filter.HasFlag(IntegrationFilters.SupportsKfiValidation))
            connectorFilter |= ConnectorFilters.SupportsValidateValues;
        if (filter.HasFlag(IntegrationFilters.SupportsUploadDocument))
            connectorFilter |= ConnectorFilters.SupportsUploadDocument;
        if (filter.HasFlag(IntegrationFilters.SupportsRoutingImport))
            connectorFilter |= ConnectorFilters.SupportsRoutingImport;
        if (filter.HasFlag(IntegrationFilters.SupportsRoutingOutput))
            connectorFilter |= ConnectorFilters.SupportsRoutingOutput;
        if (filter.HasFlag(IntegrationFilters.SupportsDataSourceLookup))
            connectorFilter |= ConnectorFilters.SupportsDataSourceLookup;

        return connectorFilter;
    }

    /// <summary>
    /// Ids from both managers are merged, sorted, then de-duplicated ignoring case. Distinct keeps
    /// the first occurrence in order, so the result stays sorted and an id offered by both a plugin
    /// and a connector appears once. A null list from either manager counts as empty.
    /// </summary>
    public IEnumerable<string> IntegrationIdsFiltered(IntegrationFilters filter)
    {
        var names = new List<string>();

        var pluginNames = Plugins.PluginIdsFiltered(IntegrationToPluginFilter(filter));
        names.AddRange(pluginNames ?? Array.Empty<string>());

        var connectorNames = Connectors.ConnectorIdsFiltered(IntegrationToConnectorFilter(filter));
        names.AddRange(connectorNames ?? Array.Empty<string>());

        names.Sort();
        return names.Distinct(StringComparer.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// Same merge as IntegrationIdsFiltered, but over display names instead of ids.
    /// </summary>
    public IEnumerable<string> IntegrationNamesFiltered(IntegrationFilters filter)
    {
        var names = new List<string>();

        var pluginNames = Plugins.PluginNamesFiltered(IntegrationToPluginFilter(filter));
        names.AddRange(pluginNames ?? Array.Empty<string>());

        var connectorNames = Connectors.ConnectorNamesFiltered(IntegrationToConnectorFilter(filter));
        names.AddRange(connectorNames ?? Array.Empty<string>());

        names.Sort();
        return names.Distinct(StringComparer.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// Plugins are checked before connectors, and a match in either one is enough.
    /// </summary>
    public bool IntegrationExistsFiltered(string integration_id, IntegrationFilters filter)
    {
        if (Plugins.IdExistsFiltered(integration_id, IntegrationToPluginFilter(filter)))
            return true;

        if (Connectors.IdExistsFiltered(integration_id, IntegrationToConnectorFilter(filter)))
            return true;

        return false;
    }

    /// <summary>
    /// Passes NullIntegrationEvents.Instance, so callers without event handling don't have to
    /// supply an events object.
    /// </summary>
    public IIntegrationWrapper GetIntegration(AppContext app_context, string integration_id, IntegrationContext context, IntegrationFilters filter)
    {
        return GetIntegration(app_context, integration_id, context, filter, NullIntegrationEvents.Instance);            
    }
    
    /// <summary>
    /// If an id exists in both managers under the filter, the plugin wins. An adapter is loaded
    /// only when it isn't loaded yet. Only the connector wrapper receives integration_events. When
    /// neither manager has the id, this logs a warning and returns null, so callers must check the
    /// result.
    /// </summary>
    public IIntegrationWrapper GetIntegration(AppContext app_context, string integration_id, 
        IntegrationContext context, IntegrationFilters filter,
        IIntegrationEvents integration_events)
    {
        if (Plugins.IdExistsFiltered(integration_id, IntegrationToPluginFilter(filter)))
        {
            var pluginAdapter = Plugins.ItemById(integration_id);
            
            if (!pluginAdapter.IsLoaded)
                pluginAdapter.Load();
            
            return new PluginWrapper(pluginAdapter, _pluginContextFactory, _logger);
        }

        if (Connectors.IdExistsFiltered(integration_id, IntegrationToConnectorFilter(filter)))
        {
            var connectorAdapter = Connectors.ItemById(integration_id);

            if (!connectorAdapter.IsLoaded)
                connectorAdapter.EnsureLoaded();

            return new ConnectorWrapper(connectorAdapter, integration_events, _logger);
        }

        _logger.LogWarning($"Integration id '{integration_id}' does not exist");
        
        return null;
    }
    
    public IIntegrationWrapper GetConnector(AppContext app_context, string connector_id, 
        IntegrationContext context, IntegrationFilters filter)
    {
        return (GetConnector(app_context, connector_id, context, filter, NullIntegrationEvents.Instance));            
    }

    /// <summary>
    /// Searches connectors only, so an id that exists only as a plugin returns null here even
    /// though GetIntegration would find it.
    /// </summary>
    public IIntegrationWrapper GetConnector(AppContext app_context, string connector_id, 
        IntegrationContext context, IntegrationFilters filter,
        IIntegrationEvents integration_events)
    {
        if (Connectors.IdExistsFiltered(connector_id, IntegrationToConnectorFilter(filter)))
        {
            var connectorAdapter = Connectors.ItemById(connector_id);

            if (!connectorAdapter.IsLoaded)
                connectorAdapter.EnsureLoaded();

            return new ConnectorWrapper(connectorAdapter, integration_events, _logger);
        }

        _logger.LogWarning($"Connector id '{connector_id}' does not exist");
        return null;
    }

    /// <summary>
    /// Plugin-only counterpart of GetConnector, with no events parameter because PluginWrapper
    /// doesn't take one.
    /// </summary>
    public IIntegrationWrapper GetPlugin(AppContext app_context, string plugin_id,
        IntegrationContext context, IntegrationFilters filter)
    {
        if (Plugins.IdExistsFiltered(plugin_id, IntegrationToPluginFilter(filter)))
        {
            var pluginAdapter = Plugins.ItemById(plugin_id);
            
            if (!pluginAdapter.IsLoaded)
                pluginAdapter.Load();
            
            return new PluginWrapper(pluginAdapter, _pluginContextFactory, _logger);
        }
        
        _logger.LogWarning($"Plugin id '{plugin_id}' does not exist");
        
        return null;
    }
        
    public string IdToName(string integration_id)
    {
        return IntegrationType.IdToName(integration_id, Plugins, Connectors);
    }
    
    public string NameToId(string integration_name)
    {
        return IntegrationType.NameToId(integration_name, Plugins, Connectors);
    }

    /// <summary>
    /// Gathers every plugin and connector that has a documentation path, using SupportsAny and
    /// SupportsAll so none are filtered out. Entries with a null path are skipped.
    /// </summary>
    public IEnumerable<IntegrationDocumentation> GetDocumentationItems(AppContext app_context)
    {
        var items = new List<IntegrationDocumentation>();

        var plugins = Plugins.PluginsFiltered(PluginFilters.SupportsAny);
        foreach (var plugin in plugins)
        {
            if (plugin.DocumentationPath != null)
            {
                items.Add(new IntegrationDocumentation()
                {
                    ConnectorName = plugin.DisplayName,
                    DocumentationPath = plugin.DocumentationPath
                });
            }
        }

        var connectors = Connectors.ConnectorsFiltered(ConnectorFilters.SupportsAll);
        foreach (var connector in connectors)
        {
            if (connector.DocumentationPath != null)
            {
                items.Add(new IntegrationDocumentation()
                {
                    ConnectorName = connector.DisplayName,
                    DocumentationPath = connector.DocumentationPath
                });
            }
        }
                
        // OrderBy is deferred and stable, so entries with equal names stay in
        // plugin-before-connector order.
        return items.OrderBy(i => i.ConnectorName);

    }

    #region static methods

    /// <summary>
    /// Returns true for any difference and also when the comparison fails. Both null gives false
    /// and exactly one null gives true via the XOR. Different counts give true. Otherwise each old
    /// setting is looked up in the new set by Id and the two Values are compared.
    /// </summary>
    public static bool SettingsHaveChanged(IIntegrationSettings old_settings, IIntegrationSettings new_settings, ILogger logger)
    {
        try
        {
            if (old_settings == null || new_settings == null)
                return (old_settings == null) ^ (new_settings == null);

            if (old_settings.Count != new_settings.Count)
                return true;

            // Stops at the first setting whose value differs.
            foreach (var itemOld in old_settings)
            {
                var itemNew = new_settings[itemOld.Id]; 

                if (itemNew.Value != itemOld.Value)
                    return true;
            }

            return false;

        }
        catch (Exception ex)
        {
            // Any exception, such as a failed lookup by Id, is logged and reported as a change
            // (true).
            logger.LogError("{ex}", ex);
            return true;
        }
    }

    /// <summary>
    /// Builds default settings from the KFI configuration, then has the loader resolve the KFI's
    /// connection profile reference for this integration id, with placeholders replaced. The result
    /// is handed to the integration, which returns the loaded settings. A failed load throws an
    /// Exception carrying the loader's error text rather than returning null.
    /// </summary>
    public static Core.Integrations.IIntegrationSettings LoadKfiConnectionSettings(
        IntegrationContext context, IIntegrationWrapper integration,
        PriraTor.Configuration.Models.KfiConfiguration kfi, ILogger logger,
        bool raise_initialised_event = true)
    {
        var loader = new ConnectionSettingsContainerLoader(context.AppContext, logger);
        var builder = new ConnectionSettingsContainerBuilder();
        
        var defaultSettings = builder.ForKfi(kfi);
        
        var connectionSettingsResult = loader.Load(
            kfi.ConnectionProfileReference,
            integration.Id,
            defaultSettings,
            context.PlaceholderReplacer);

        if (connectionSettingsResult.Success)
        {
            return integration.LoadConnectionSettings(context,
                connectionSettingsResult.Settings,
                raise_initialised_event);
        }
        
        throw new Exception(connectionSettingsResult.Error);
    }
    
    /// <summary>
    /// Same flow as LoadKfiConnectionSettings, except the defaults come from the field and the
    /// profile is the field's alternative integration profile.
    /// </summary>
    private static Core.Integrations.IIntegrationSettings LoadKfiFieldAlternativeConnectionSettings(
        IntegrationContext context, IIntegrationWrapper integration,
        PriraTor.Configuration.Models.KfiFieldConfiguration field, ILogger logger,
        bool raise_initialised_event = true)
    {
        var loader = new ConnectionSettingsContainerLoader(context.AppContext, logger);
        var builder = new ConnectionSettingsContainerBuilder();
        
        var defaultSettings = builder.ForKfiField(field);
        
        var connectionSettingsResult = loader.Load(
            field.AlternativeIntegrationConnectionProfileReference,
            integration.Id,
            defaultSettings,
            context.PlaceholderReplacer);

        if (connectionSettingsResult.Success)
        {
            return integration.LoadConnectionSettings(context,
                connectionSettingsResult.Settings,
                raise_initialised_event);
        }
        
        throw new Exception(connectionSettingsResult.Error);
    }
    
    
    /// <summary>
    /// Loads the connection, either using settings defined in the main KFI or the alternative profile defined in KFI field.
    /// </summary>
    public static IIntegrationSettings LoadKfiOrFieldConnectionSettings(
        IntegrationContext context,
        IIntegrationWrapper integration,
        PriraTor.Configuration.Models.KfiConfiguration kfi,
        PriraTor.Configuration.Models.KfiFieldConfiguration field,
        bool using_alternative_edrms, ILogger logger,
        bool raise_initialised_event = true 
        )
    {
        // When this flag is set, only the field's alternative profile is read and kfi is not used.
        // Otherwise field is not used.
        if (using_alternative_edrms)
        {
            return LoadKfiFieldAlternativeConnectionSettings(context, 
                integration, field, logger, 
                raise_initialised_event);
        }
        else
        {
            // No override was specified - use original profile in KFI
            
            return LoadKfiConnectionSettings(context, 
                integration, kfi, logger, 
                raise_initialised_event);
        }
    }

    /// <summary>
    /// Matches each provider's Id to action_id ignoring case (invariant culture), treating null as
    /// empty. If nothing matches and action_id was null or empty, the first provider is used and
    /// its Id is written back through the ref parameter. A non-empty unmatched id gets no fallback,
    /// only a warning, and default is returned. Example with providers 'Save' and 'Print':
    /// action_id null returns Save and sets action_id to 'Save'; 'print' returns Print and leaves
    /// action_id unchanged; 'Scan' returns default.
    /// </summary>
    public static T GetActionProviderByName<T>(IEnumerable<T> action_providers, ref string action_id, ILogger logger)
        where T : IIntegrationActionProvider
    {
        var localActionId = action_id ?? string.Empty;
        logger.LogInformation($"Getting action provider: Name='{action_id}' Type='{typeof(T).Name}'");
                
        var actionProvider = action_providers.FirstOrDefault(i => string.Equals(i.Id, localActionId, 
            StringComparison.InvariantCultureIgnoreCase));
    
        if (actionProvider == null)
        {
            if (string.IsNullOrEmpty(action_id) && action_providers != null)
            {
                actionProvider = action_providers.FirstOrDefault();
                if (actionProvider != null)
                {
                    logger.LogInformation($"Falling back to first action provider '{actionProvider.Id}'");
                    action_id = actionProvider.Id;
                }
            }

            if (actionProvider == null)
            {
                logger.LogWarning($"Could not find action provider '{action_id}'");
            }
        }
    
        return actionProvider;
    }
    
    #endregion
    
    #region IDisposable Support

    /// <summary>
    /// Keeps the managers from being disposed a second time.
    /// </summary>
    private bool _disposed;
    
    /// <summary>
    /// The managers are disposed only when called with disposing true, as Dispose() does. The flag
    /// is set either way.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                Plugins.Dispose();
                Connectors.Dispose();
            }

            _disposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }
    #endregion
}
