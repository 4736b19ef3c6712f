/*
 * Contract for opening a browse window against an Altus ECM client, given settings and
 * caller-supplied lists of display and hidden values, and returning an ActionResult.
 */
using PriraTor.Connectors.FentaRen.AltusEcm.Library;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions;

internal interface IBrowseItemsHandler
{
    ActionResult ShowWindow(IContext context, BrowseItemsSettings settings,
                            IAltusEcmClient client, List<string> display_values,
                            List<string> hidden_values);
}
