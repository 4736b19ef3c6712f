/*
 * Connector instance as returned by the API. It bundles the type, current setting values,
 * connection template and any errors, and every member must be set at creation.
 */
namespace PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;

public class ConnectorInstance
{
    public required Guid Id { get; init; }
    public required bool IsAvailable { get; init; }
    public required ConnectorType Type { get; init; }
    public required string Name { get; init; }
    public required string Description { get; init; }
    public required IReadOnlyList<ConnectorSetting> ConnectionSettings { get; init; }
    public required ConnectorConnectionTemplate ConnectionTemplate { get; init; }
    public required IReadOnlyList<string> Errors { get; init; }
}
