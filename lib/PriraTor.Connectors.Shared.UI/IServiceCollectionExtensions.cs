using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.UI;

namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// Registers the connectors' shared UI services (written for the build: connectors call AddSharedUI in Load and no
    /// part holds it). IFormTools and IWindowManager are made per action from the running context (they take its
    /// accepted dialogs when made); the remembered dialog positions live as long as the connector's services. What the
    /// application registered itself stays. The services are made by factories, so that a connector loads where Windows
    /// Forms is not installed and only a call that shows a window needs it.
    /// </summary>
    public static class IServiceCollectionExtensions
    {
        public static IServiceCollection AddSharedUI(this IServiceCollection service_collection)
        {
            service_collection.TryAddSingleton<GlobalWindowPositionStore>();
            service_collection.TryAddTransient<IWindowManager>(CreateWindowManager);
            service_collection.TryAddTransient<IFormTools>(CreateFormTools);
            return service_collection;
        }

        private static IWindowManager CreateWindowManager(IServiceProvider services) =>
            new WindowManager(services.GetRequiredService<ILogger>(), services.GetRequiredService<IContextAccessor>());

        private static IFormTools CreateFormTools(IServiceProvider services) =>
            new ConnectorFormTools(services.GetRequiredService<IContextAccessor>(), services.GetRequiredService<IWindowManager>(),
                services.GetRequiredService<GlobalWindowPositionStore>(), services.GetRequiredService<ILogger>());
    }
}
