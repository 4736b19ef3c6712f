/*
 * Carries the Id of the external connection to delete, with no response.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.ExternalConnections;

public class DeleteExternalConnectionRequest(Guid externalConnectionId): IRequest
{
	public Guid ExternalConnectionId { get; set; } = externalConnectionId;
}
