/*
 * Describes one configured connector instance as an init-only record. The required modifiers make
 * every object initializer set all five properties, including the list of setting values.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Integrations.Connectors;

public record ConnectorInstanceConfiguration
{
    public required Guid Id { get; init; }
    public required String ConnectorId { get; init; }
    public required String Name { get; init; }
    public required String Description { get; init; }
    public required List<ConnectorSettingConfiguration> ConnectionSettings { get; init; }
}
