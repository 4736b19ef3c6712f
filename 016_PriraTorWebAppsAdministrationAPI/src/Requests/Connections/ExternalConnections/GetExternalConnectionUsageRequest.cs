/*
 * Carries the Id of an external connection whose usage is requested, answered with a
 * GetExternalConnectionUsageResponse.
 */
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.ExternalConnections;

public class GetExternalConnectionUsageRequest(Guid externalConnectionId): IRequest<GetExternalConnectionUsageResponse>
{
	public Guid ExternalConnectionId { get; set; } = externalConnectionId;
}
