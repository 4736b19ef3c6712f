/*
 * Carries one external connection model to the MediatR handler that adds it or updates the stored
 * one.
 */
using PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.ExternalConnections;

public class AddUpdateExternalConnectionRequest(ExternalConnection externalConnection): IRequest
{
	public ExternalConnection ExternalConnection { get; set; } = externalConnection;
}
