/*
 * Request to delete the connector instance with the given Id; it yields no value.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors;

public class DeleteConnectorInstanceRequest : IRequest
{
    public required Guid Id { get; init; }
}
