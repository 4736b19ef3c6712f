using System;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.IO;
using PriraTor.Core.Routing.Import;
using PriraTor.Core.Settings;
using PriraTor.Placeholders;
using PriraTor.Server.Web;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing
{
    /// <summary>
    /// Represents a route import folder to which files are uploaded to from a workstation.
    /// </summary>
    internal class RouteImportFolder : IRouteImportFolder
    {
        private readonly AppContext _appContext;
        private readonly RouteConfiguration _route;
        private readonly ILogger _logger;

        /// <summary>
        /// Initialises a new instance of the <see cref="T:PriraTor.Core.Routing.RouteImportFolder"/> class.
        /// </summary>
        /// <param name="app_context">The app context.</param>
        /// <param name="route">The route.</param>
        /// <param name="logger">The logger.</param>
        public RouteImportFolder(AppContext app_context, RouteConfiguration route, ILogger logger)
        {
            _appContext = app_context;
            _route = route;
            _logger = logger;

            // The replacer is built for this route so its placeholders resolve against the route's
            // own settings.
            PlaceholderReplacer replacer = new RoutePlaceholderReplacerFactory(_appContext, _logger).Create(_route);

            // Defaults are applied before placeholders are replaced, so placeholders inside a
            // default path are filled in too. Path is fixed here and never recomputed.
            Path = replacer.Replace(new RouteDefaultValues(_appContext).ExpandSourcePathOrDefault(_route.SourcePath));
        }

        /// <summary>
        /// Gets the route import folder path.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// Gets the number of pending files in the import folder, or -1 if they could not be counted.
        /// </summary>
        public int GetPendingFileCountNoThrow()
        {
            // Any failure, including an unreachable folder, is logged and reported as -1 rather
            // than thrown.
            try
            {
                _logger.LogInformation($"Counting pending import files in '{Path}' for route '{_route.Name}'");
                // All files are accepted, so the count covers everything waiting in the folder
                // tree.
                FileEnumeratorFactory enum_factory = new FileEnumeratorFactory(_appContext.AppConfig, _route, _logger, AcceptAllFilterEnumeratorFilter.Instance);
                IFileEnumerator enumerator = enum_factory.Create(Path);

                return enumerator.FastFileCountRecursive();
            }
            catch (Exception ex)
            {
                // The exception object itself is passed so the full details reach the log.
                _logger.LogError("{ex}", ex);
                return -1;
            }
        }
    }
}
