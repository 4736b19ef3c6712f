/*
 * Immutable record of one integration: all five properties are required and init-only, so each
 * must be set in the object initializer.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.Facade;

public class IntegrationInstance
{
    public required Guid Id { get; init; }
    public required string Name { get; init; }
    public required string Description { get; init; }
    public required IntegrationType Type { get; init; }
    public required IntegrationProviders Provider { get; init; }
}
