/*
 * Request for the connection template of the connector whose id is given, answered with a
 * ConnectorConnectionTemplate.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors;

public class GetConnectorConnectionTemplateRequest : IRequest<ConnectorConnectionTemplate>
{
    public required string ConnectorId { get; init; }
}
