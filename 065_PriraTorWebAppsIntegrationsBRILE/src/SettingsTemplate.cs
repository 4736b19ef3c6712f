/*
 * Pairs an action's description with its setting definitions; Settings can be set only from within
 * this assembly.
 */
using IntegrationClient = PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.BRILELIN;

public class SettingsTemplate
{
    public IEnumerable<IntegrationClient.Setting> Settings { get; internal set; }
    public IntegrationClient.ActionInfo Action { get; set; }
}
