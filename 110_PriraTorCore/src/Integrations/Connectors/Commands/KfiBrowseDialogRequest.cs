/*
 * Browse dialog request holding the display and hidden values given to the provider.
 */
namespace PriraTor.Core.Integrations.Connectors.Commands;

internal record KfiBrowseDialogRequest : ConnectorActionRequest
{
    public required IReadOnlyList<string> DisplayValues { get; init; }

    public required IReadOnlyList<string> HiddenValues { get; init; }
}
