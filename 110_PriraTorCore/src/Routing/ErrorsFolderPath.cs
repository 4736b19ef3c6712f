/*
 * Resolves a route's errors folder by taking the route's error path, or the default when none is
 * set, and expanding the route's placeholders. WithDateSubFolder then adds a per-day folder named
 * in yyyyMMdd form, such as an eight-digit year-month-day name.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using System;
using PriraTor.Configuration.Models;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing
{
    public class ErrorsFolderPath
    {
        public string BasePath { get; }


        public ErrorsFolderPath(string base_path)
        {
            BasePath = base_path;
        }


        public string WithDateSubFolder(DateTime date)
        {
            return PathUtil.Combine(BasePath, date.ToString("yyyyMMdd"));
        }


        public static ErrorsFolderPath ForRoute(AppContext app_context, RouteConfiguration route, ILogger logger)
        {
            var route_placeholder_replacer = new RoutePlaceholderReplacerFactory(app_context, logger).Create(route);
            var default_value_resolver = new RouteDefaultValues(app_context);

            var error_path = default_value_resolver.ExpandErrorFolderOrDefault(route.ErrorPath);
            var error_path_replaced = route_placeholder_replacer.Replace(error_path);

            return new ErrorsFolderPath(error_path_replaced);
        }
    }
}
