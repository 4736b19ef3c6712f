using PriraTor.Configuration.Models;
using PriraTor.Core.Documents.Placeholders;
using PriraTor.Core.Placeholders;
using PriraTor.Core.Routing.Placeholders;
using PriraTor.Core.Server;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing;

/// <summary>
/// Represents a factory class for creating an instance of the PlaceholderReplacer with custom place holder hanlders.
/// </summary>
public class RoutePlaceholderReplacerFactory
{
    private readonly AppContext _appContext;
    private readonly ILogger _logger;

    /// <summary>
    /// Constructs a factory class for create an instance of the PlaceholderReplacer with custom place holder hanlders specific to route placeholder variables.
    /// </summary>
    /// <param name="app_context"></param>
    /// <param name="logger"></param>
    public RoutePlaceholderReplacerFactory(AppContext app_context, ILogger logger)
    {
        _appContext = app_context;
        _logger = logger;
    }

    /// <summary>
    /// Creates a new instance of a <see cref="Placeholders.PlaceholderReplacer"/> with custom route place holder hanlders.
    /// </summary>
    /// <param name="route"></param>
    /// <returns></returns>
    public PlaceholderReplacer Create(RouteConfiguration route)
    {
        // Handlers are added in a fixed order, which may decide which handler claims a placeholder
        // first.
        var placeholder_replacer = new PlaceholderReplacer(_logger);
        var line_ending_handler = new LineEndingPlaceholderHandler();

        placeholder_replacer.Handlers.Add(new ApplicationPlaceholderHandler(_logger));

        // Server identity is built once per replacer from the current server settings, so later
        // settings changes need a new replacer.
        placeholder_replacer.Handlers.Add(new ServerIdentityPlaceholderHandler(ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings)));
        placeholder_replacer.Handlers.Add(new LegacyBackwardsCompatibilityDateTimePlaceholderHandler(_logger));
        placeholder_replacer.Handlers.Add(new UserSessionPlaceholderHandler(new UserSessionDetailsAdaptor(_appContext), _logger));
        placeholder_replacer.Handlers.Add(new ServerIdCounterPlaceholderHandler(_appContext.IdCounterService, _logger));
        // The route handler is bound to the given route, so a replacer must not be reused across
        // routes.
        placeholder_replacer.Handlers.Add(new RoutePlaceholderHandler(route));
        placeholder_replacer.Handlers.Add(line_ending_handler);
        // Line ending placeholders are also applied as a mutation across all placeholder results,
        // using the same handler instance registered above.
        placeholder_replacer.CrossPlaceholderMutations = new List<System.Func<string, string>>
        {
            value => line_ending_handler.ReplaceLineEndingPlaceholders(value)
        };

        return placeholder_replacer;
    }
}
