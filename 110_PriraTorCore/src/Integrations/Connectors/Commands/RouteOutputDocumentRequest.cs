/*
 * Output routing request with the document path, its properties and the Kfi output data query
 * registered for providers.
 */
using PriraTor.Integrations.Kfi.Contracts;

namespace PriraTor.Core.Integrations.Connectors.Commands;

internal record RouteOutputDocumentRequest : ConnectorActionRequest
{
    public required string DocumentPath { get; init; }

    public required ExtendedParameters DocumentProperties { get; init; }

    public required IKfiOutputDataQuery KfiOutputDataQuery { get; init; }
}
