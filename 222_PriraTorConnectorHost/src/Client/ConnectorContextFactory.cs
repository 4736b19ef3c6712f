/*
 * Builds a ConnectorContext from an incoming RequestContext. It then publishes the context through
 * the ConnectorContextAccessor registered in the given service provider, so services from that
 * provider can reach the context of the current request.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.ConnectorHost.Client.Mappers;
using PriraTor.ConnectorHost.Shared.ApplicationServices;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers;

namespace PriraTor.ConnectorHost.Client;

internal sealed class ConnectorContextFactory
{
    private readonly IReplacePlaceholderService _replacePlaceholderService;
    private readonly ILogger _logger;

    public ConnectorContextFactory(IReplacePlaceholderService placeholder_replacer_service, ILogger logger)
    {
        _replacePlaceholderService = placeholder_replacer_service;
        _logger = logger;
    }

    public ConnectorContext Create(IServiceProvider service_provider, RequestContext request_context)
    {
        var placeholder_replacer = new PlaceholderReplacer(request_context, _replacePlaceholderService);
        // Starts empty and stays empty when the request carries no previous references.
        var previous_references = new DocumentReferences();

        if (request_context.PreviousDocumentReferences != null)
        {
            DocumentReferenceMapper.MapTo(request_context.PreviousDocumentReferences, previous_references);
        }

        // Each RequestContext field is copied into a required init property; the dialog filter
        // goes through DialogFilterMapper.
        var context = new ConnectorContext(service_provider, placeholder_replacer, _logger)
        {
            AcceptableDialogs = DialogFilterMapper.Map(request_context.AcceptableDialogs),
            OwnerWindowHandle = request_context.OwnerHwndPtr,
            PreviousDocumentReferences = previous_references,
            RoutingMode = request_context.RoutingMode,
            RunningAsService = request_context.RunningAsService,
        };

        // GetRequiredService throws InvalidOperationException if no accessor is registered. Each
        // call replaces the accessor's Context, so it holds the context made last for this
        // provider.
        var accessor = service_provider.GetRequiredService<ConnectorContextAccessor>();
        accessor.Context = context;

        return context;
    }
}
