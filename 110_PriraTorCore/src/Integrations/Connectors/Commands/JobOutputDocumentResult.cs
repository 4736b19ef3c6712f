/*
 * Connector action result that also returns a set of integration document references.
 */
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Extensions;

namespace PriraTor.Core.Integrations.Connectors.Commands;

public class JobOutputDocumentResult : ConnectorActionResult
{
    public IIntegrationDocumentReferences DocumentReferences { get; init; }
}
