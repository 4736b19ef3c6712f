using Microsoft.Extensions.Logging;
using PriraTor.Core.Recognition.Discovery;
using PriraTor.Desktop.Jobs.Kfis;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Discovery.UI
{
    /// <summary>
    /// Discovery services as the desktop client uses them: the profile repositories a KFI field reads ask the user
    /// whether to retry when the Authority Server is offline, and show its warnings.
    /// </summary>
    internal sealed class DiscoveryUIServices
    {
        public static DiscoveryUIServices Instance { get; } = new DiscoveryUIServices();

        private DiscoveryUIServices()
        {
        }

        public DiscoveryProfileRepositoryFactory CreateProfileRepositoryFactoryForUI(AppContext app_context, ILogger logger)
            => app_context.DiscoveryServices.CreateProfileRepositoryFactory(
                new AuthorityServerOfflineRetryHandler(app_context, logger),
                AuthorityServerWarningHandler.Instance);
    }
}
