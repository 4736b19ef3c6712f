/*
 * Provides document types from the Altus ECM client as lookup values, as a plain list or through a
 * chooser window. Both paths call GetDocumentTypesAsync for a key-to-label dictionary. ShowList
 * returns the keys, while ShowWindow shows the labels and maps the user's pick back to its key.
 * Settings are defined and loaded through BrowseLookupSettingsManager.
 */
using System.Threading.Tasks;
using System.Threading;
using PriraTor.Connectors.Sdk.Client;
using System.Linq;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using System.Collections.Generic;
using PriraTor.Connectors.FentaRen.AltusEcm.Library;
using Microsoft.Extensions.Logging;
namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions;

internal class BrowseLookupDocumentTypes : IBrowseLookupHandler<BrowseLookupSettings>
{
    public void AppendSettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        BrowseLookupSettingsManager.SettingDefinitions(context, kfi_field_settings);
    }

    public BrowseLookupSettings LoadSettings(
        IContext context, 
        ISettings kfi_field_settings)
    {
        return BrowseLookupSettingsManager.LoadSettings(kfi_field_settings);
    }

    public async Task<(ActionResult, IEnumerable<string>, IEnumerable<string>)> ShowList(IContext context, BrowseLookupSettings settings, IAltusEcmClient client, CancellationToken cancellation_token)
    {
        var dictionary_result = await client.GetDocumentTypesAsync(cancellation_token);
        // Handle Errors
        if ( !dictionary_result.Success ) {
            // A cancelled fetch is not logged; any failure is converted with ToActionResult and
            // returns no values.
            if ( !dictionary_result.Cancelled ) context.Logger.LogWarning( dictionary_result.ErrorMessage );
            return (dictionary_result.ToActionResult(), null, null);
        }
        // Returns keys as display values and null hidden values, so the caller's hidden list is
        // left untouched.
        var keys = dictionary_result.Value.Keys.ToList();
        return (ActionResult.Success, keys, null);
    }

    public async Task<(ActionResult, IEnumerable<string>, IEnumerable<string>)> ShowWindow(IContext context, BrowseLookupSettings settings, IAltusEcmClient client, CancellationToken cancellation_token)
    {
        var dictionary_result = await client.GetDocumentTypesAsync(cancellation_token);
        // Handle Errors
        if ( !dictionary_result.Success ) {
            if ( !dictionary_result.Cancelled ) context.Logger.LogWarning( dictionary_result.ErrorMessage );
            return (dictionary_result.ToActionResult(), null, null);
        }
        var keys = dictionary_result.Value.Keys.ToList();
        var values = dictionary_result.Value.Values.ToList();
        // Labels are shown, but the picked index is looked up in the keys list; this depends on
        // Keys and Values of the same dictionary enumerating in step.
        if ( context.GetService<IFormTools>().ShowChooseFromListForm("Choose Document Type", "", values, null, false, out IEnumerable<int> selected_indexes, null, context.OwnerWindowHandle) == ActionResult.Success)
        {
            // Only the first selected index counts, giving a one-key result.
            var selected_key = keys[selected_indexes.First()];
            context.Logger.LogInformation("Item returned = " + selected_key);
            return (ActionResult.Success, new[]{ selected_key },  null );
        }
    
        // Closing or otherwise not confirming the form yields Cancel with no values.
        return (ActionResult.Cancel, null, null);
    }
}
