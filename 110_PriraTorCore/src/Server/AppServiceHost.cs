/*
 * Holds the application context for hosted services and hands out an item progress factory. The
 * factory is created on first read as a NullItemProgressFactory with the host's logger and is
 * reused after that.
 */
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Server
{
    public class AppServiceHost
    {
        public AppServiceHost(AppContext app_context, ILogger logger)
        {
            AppContext = app_context;
            _logger = logger;
        }

        public PriraTor.Core.Common.AppContext AppContext { get; }

        public IItemProgressFactory ItemProgressFactory 
            => _itemProgressFactory ?? (_itemProgressFactory = new NullItemProgressFactory(_logger));

        private IItemProgressFactory _itemProgressFactory = null;
        private readonly ILogger _logger;
    }
}
