/*
 * Converts dialog filters in both directions by plain enum casts. Those casts use numeric values,
 * so both enums must share the same numbering.
 */
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers;

public static class DialogFilterMapper
{
    public static DialogFilter Map(PriraTor.Connectors.Sdk.Client.DialogFilter input)
    {
        return (DialogFilter)input;
    }

    public static PriraTor.Connectors.Sdk.Client.DialogFilter Map(DialogFilter input)
    {
        return (PriraTor.Connectors.Sdk.Client.DialogFilter)input;
    }
}
