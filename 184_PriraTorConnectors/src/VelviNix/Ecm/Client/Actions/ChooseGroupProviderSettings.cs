/*
 * Record of member names plus a form position setting, set only at creation.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.VelviNix.Ecm.Client.Actions;

internal record ChooseGroupProviderSettings
{
    public string[] MemberNames { get; init; }

    public ISetting FormPosition { get; init; }
}
