/*
 * Pairs a connector setting id with its string value; both must be set when the record is
 * initialized.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Integrations.Connectors;

public record ConnectorSettingConfiguration
{
    public required string Id { get; init; }
    public required string Value { get; init; }
}
