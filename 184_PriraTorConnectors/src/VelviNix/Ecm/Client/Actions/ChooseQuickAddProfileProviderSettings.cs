/*
 * Carries the hidden form position setting from ChooseQuickAddProfileProvider into the browse
 * dialog.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.VelviNix.Ecm.Client.Actions;

internal class ChooseQuickAddProfileProviderSettings
{
    public ISetting FormPosition { get; set; }
}
