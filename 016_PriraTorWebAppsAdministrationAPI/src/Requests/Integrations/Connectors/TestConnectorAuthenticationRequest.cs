/*
 * Request to test a connector's authentication with the given settings; it has the same fields as
 * the create request plus an Id.
 */
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors;

public class TestConnectorAuthenticationRequest : IRequest<TestConnectorAuthenticationResponse>
{
    /// <summary>
    /// Required but nullable: callers must assign it, though null is allowed.
    /// </summary>
    public required Guid? Id { get; init; }
    public required string Name { get; init; }
    public required string Description { get; init; }
    public required string ConnectorId{ get; init; }
    public required IReadOnlyList<ConnectorSetting> ConnectionSettings { get; init; }
}
