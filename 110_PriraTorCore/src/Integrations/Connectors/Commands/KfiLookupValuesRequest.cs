/*
 * Lookup values request holding the display and hidden values given to the provider.
 */
namespace PriraTor.Core.Integrations.Connectors.Commands;

internal record KfiLookupValuesRequest : ConnectorActionRequest
{
    public required IReadOnlyList<string> DisplayValues { get; init; }

    public required IReadOnlyList<string> HiddenValues { get; init; }
}
