/*
 * Connector action request carrying the path, import references and properties of a document to
 * output.
 */
using PriraTor.Core.Abstractions.Integrations;

namespace PriraTor.Core.Integrations.Connectors.Commands;

internal record JobOutputDocumentRequest : ConnectorActionRequest
{
    public required string DocumentPath { get; init; }

    public required IIntegrationDocumentReferences ImportDocumentReferences { get; init; }

    public required ExtendedParameters DocumentProperties { get; init; }
}
