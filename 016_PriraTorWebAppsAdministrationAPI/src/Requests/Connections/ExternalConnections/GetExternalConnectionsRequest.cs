using PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.ExternalConnections;

/// <summary>
/// GetExternalConnectionsRequest
/// </summary>
public class GetExternalConnectionsRequest: IRequest<ExternalConnection[]>;
