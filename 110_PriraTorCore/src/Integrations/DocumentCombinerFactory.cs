/*
 * Creates document combiners on demand. Each call to Create returns a new
 * Connectors.DocumentCombiner that shares the event notifier and logger given to this factory.
 */
using PriraTor.Connectors.Sdk;
using PriraTor.Core.Common.Notifications;
using PriraTor.Integrations;

using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations;

internal sealed class DocumentCombinerFactory : IDocumentCombinerFactory
{
    private readonly IEventNotifier _eventNotifier;
    private readonly ILogger _logger;

    public DocumentCombinerFactory(IEventNotifier event_notifier, ILogger logger)
    {
        _eventNotifier = event_notifier;
        _logger = logger;
    }

    public IDocumentCombiner Create()
    {
        return new Connectors.DocumentCombiner(_eventNotifier, _logger);
    }
}
