/*
 * Builds the integrations catalogue backed by IntegrationsCatalogue.json in the common data
 * folder. It loads the file, refreshes the connector and plugin assembly entries from the
 * application folders, and saves the result before returning the catalogue. Each call to Create
 * reads and rewrites the file.
 */
using AppContext = PriraTor.Core.Common.AppContext;
using PriraTor.Integrations;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Common;

#nullable enable

namespace PriraTor.Core.StartupAndExit
{
    internal sealed class IntegrationsCatalogueFactory : ICatalogueFileFactory
    {
        private readonly AppContext _appContext;
        private readonly ILogger _logger;
        
        public IntegrationsCatalogueFactory(AppContext app_context, ILogger logger)
        {
            _appContext = app_context;
            _logger = logger;
        }
        
        public CatalogueFile Create()
        {
            var catalogue = new CatalogueFile(
                Path.Join(_appContext.CommonDataFolder, "IntegrationsCatalogue.json"), 
                this._appContext.Startup.LoadAllConnectors,
                this._logger);
            catalogue.Load();
            catalogue.RefreshConnectorAssemblies(ApplicationInstance.ApplicationFolders.ConnectorsFolder);
            catalogue.RefreshPluginAssemblies(ApplicationInstance.ApplicationFolders.InternalPluginsFolder, ApplicationInstance.ApplicationFolders.PluginsFolder);
            // Saved after both refreshes so the file reflects the assemblies currently present.
            catalogue.Save();
            return catalogue;
        }
    }
}
