/*
 * Generic contract for lookup fields over an Altus ECM client. A handler adds its setting
 * definitions to a field's settings and loads them into a TSettings object. It then shows the
 * values either as a list or in a window, asynchronously. Both return the action result together
 * with the display and hidden value sequences.
 */
using FentaRen.AltusEcm.Client;
using PriraTor.Connectors.FentaRen.AltusEcm.Library;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Extensions;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions;

internal interface IBrowseLookupHandler<TSettings> where TSettings:IBrowseLookupSettings
{
    void AppendSettingDefinitions(IContext context, ISettings kfi_field_settings);

    TSettings LoadSettings(IContext context, ISettings kfi_field_settings);

    Task<(ActionResult, IEnumerable<string> display_values, IEnumerable<string> hidden_values)> 
        ShowList(IContext context, TSettings settings, IAltusEcmClient client, CancellationToken cancellation_token);
    
    Task<(ActionResult, IEnumerable<string> display_values, IEnumerable<string> hidden_values)> 
        ShowWindow(IContext context, TSettings settings, IAltusEcmClient client, CancellationToken cancellation_token);
}
