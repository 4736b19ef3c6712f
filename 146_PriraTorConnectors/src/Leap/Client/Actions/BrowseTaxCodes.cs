/*
 * Implements a browse-type field that fetches the tax code list from Leap and shows it in a plain
 * choose-from-list form rather than the filesystem browse window. The user sees each code's
 * description, and the matching TaxCodeId is returned as the hidden value. Hidden values are kept
 * at the same positions as the display values. Multi-select follows the check box defined through
 * BrowseSettingsManager. Values can only be obtained through the dialog, because direct retrieval
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Leap.Client.Actions;

internal class BrowseTaxCodes : IKfiBrowse
{
    private Connector _connector;

    public BrowseTaxCodes(Connector connector)
    {
        // A missing connector fails at construction instead of on the first browse.
        this._connector = connector ?? throw new ArgumentNullException(nameof(connector));
    }

    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        return BrowseSettingsManager.SettingDefinitions(context, kfi_field_settings);
    }

    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        // Always reports hidden data, matching the TaxCodeId values that ShowBrowseDialog writes.
        returns_hidden_data = true;
        return ActionResult.Ok;
    }

    public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
        // Throws instead of returning a result, so this field yields values only through
        // ShowBrowseDialog.
        throw new NotSupportedException();
    }

    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
        field_type = KfiFieldTypes.Browse;
        return ActionResult.Ok;
    }

    public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
        try
        {
            var browse_settings = BrowseSettingsManager.LoadSettings(context, kfi_field_settings);

            // When no client can be created the method returns Failed without logging a message of
            // its own.
            if (!_connector.CreateClient(context, connection_settings, out LeapClient client))
            {
                return ActionResult.Failed;
            }

            // Waits synchronously on the asynchronous request because this interface method is
            // synchronous.
            var tax_codes_result = client.TaxcodesGetAsync().GetAwaiter().GetResult();
            if (!tax_codes_result.Success)
            {
                // A cancelled request is returned quietly; only real failures are shown to the
                // user.
                if (!tax_codes_result.Cancelled)
                {
                    context.LogUserErrorMessage(tax_codes_result.ErrorMessage);
                }

                return tax_codes_result.ToActionResult();
            }

            // valList keeps the order of tax_codes_result.Value, so each chosen index finds both
            // the description and the ID.
            var valList = tax_codes_result.Value.Select(x => x.TaxCodeDescription).ToList();

            ActionResult result = context.GetService<PriraTor.Connectors.Sdk.UI.IFormTools>().ShowChooseFromListForm(
                    "Choose a Tax Code",
                    "",
                    valList,
                    null,
                    browse_settings.AllowMultiSelect,
                    out IEnumerable<int> result_indices,
                    null,
                    context.OwnerWindowHandle);

            if (result == ActionResult.Ok)
            {
                // Lists are cleared only on Ok, so a cancelled or failed dialog leaves earlier
                // values in place.
                display_values.Clear();
                hidden_values.Clear();

                // In multi-select mode, entries whose TaxCodeId has no value get an empty string,
                // so the display and hidden lists stay aligned by position.
                if (browse_settings.AllowMultiSelect)
                {
                    // nulls are not acceptable in the string lists, so they become empty strings.
                    var hidden_list = result_indices.Select(x => tax_codes_result.Value[x].TaxCodeId?.ToString() ?? "");

                    display_values.AddRange(result_indices.Select(x => valList[x]));
                    hidden_values.AddRange(hidden_list);
                }
                else
                {
                    // Only the first chosen index is used; for example, index 2 gives valList[2]
                    // as the display value and Value[2].TaxCodeId as the hidden value.
                    display_values.Add(valList[result_indices.First()]);
                    hidden_values.Add(tax_codes_result.Value[result_indices.First()].TaxCodeId.ToString() ?? "");
                }
            }

            return result;
        }
        catch (Exception ex)
        {
            // Any exception, including one from the synchronous wait, is logged in full, shown to
            // the user briefly and reported as Failed.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);

            return ActionResult.Failed;
        }
    }
}
