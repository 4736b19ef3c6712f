/*
 * Groups browse window settings with a root folder; both can be set only at initialization.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions;

public record BrowseItemsSettings
{
	public IBrowseWindowSettings BrowseWindowSettings { get; init; }
    public string RootFolder { get; init; }
}
