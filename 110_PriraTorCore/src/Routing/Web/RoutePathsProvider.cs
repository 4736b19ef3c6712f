/*
 * Builds a route's import, error and exception-folder paths by first expanding defaults through
 * RouteDefaultValues and then replacing placeholders with a replacer created for that route. A
 * path that resolves to null becomes an empty string, so callers never receive null.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Settings;
using PriraTor.Placeholders;
using PriraTor.Server.Web;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing.Web;

internal class RoutePathsProvider : IRoutePathsProvider
{
    public RoutePathsProvider(AppContext app_context, ILogger logger)
    {
        _appContext = app_context;
        _logger = logger;
    }

    public RoutePaths ForRoute(RouteConfiguration route)
    {
        // One replacer is built per call and shared by all five paths.
        var placeholder_replacer = new RoutePlaceholderReplacerFactory(_appContext, _logger).Create(route);

        return new RoutePaths
        {
            ImportPath = placeholder_replacer.Replace(new RouteDefaultValues(_appContext).ExpandSourcePathOrDefault(route.SourcePath), null, null) ?? string.Empty,
            ErrorPath = placeholder_replacer.Replace(new RouteDefaultValues(_appContext).ExpandErrorFolderOrDefault(route.ErrorPath), null, null) ?? string.Empty,

            GenericExceptionsFolder = GetExceptionRuleOutputPathOrNull(route, route.GeneralExceptionsRule, placeholder_replacer) ?? string.Empty,
            KfiExceptionsFolder = GetExceptionRuleOutputPathOrNull(route, route.KfiExceptionsRule, placeholder_replacer) ?? string.Empty,
            UploadExceptionsFolder = GetExceptionRuleOutputPathOrNull(route, route.UploadExceptionsRule, placeholder_replacer) ?? string.Empty
        };
    }

    /// <summary>
    /// Returns null when the name is null or empty or no rule has that name; otherwise it returns
    /// the rule's target path after default expansion and placeholder replacement. Whether the rule
    /// is disabled is not checked.
    /// </summary>
    private string? GetExceptionRuleOutputPathOrNull(RouteConfiguration route, string rule_name, PlaceholderReplacer placeholder_replacer)
    {
        if (!string.IsNullOrEmpty(rule_name))
        {
            // Matching ignores case and takes the first rule with that name.
            var rule = route.RoutingRules.Find(rule => string.Equals(rule_name, rule.Name, StringComparison.CurrentCultureIgnoreCase));
            if (rule is not null)
            {
                var export_path = new RouteDefaultValues(_appContext).ExpandTargetPathOrDefault(rule.TargetPath);
                return placeholder_replacer.Replace(export_path, null, null);
            }
        }
        return null;
    }

    readonly AppContext _appContext;
    readonly ILogger _logger;
}   
