/*
 * Builds a text field value from the Accounts Payable OCR module parameters returned by the web
 * API. Setup registers two format settings and a browse handler that lets the user pick property
 * names of AccountsPayableOcrModuleParametersData, which are added to the format as {Name}
 * placeholders. At lookup time a client from the factory fetches the parameters once, and each
 * format is filled in through ObjectPlaceholderReplacer. The result is one display value and, only
 * when a hidden format is set, one hidden value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using Ixlevan.AuthorityAltitude.WebApi.AccountsPayable;

using PriraTor.Connectors.AuthorityAltitude.Utils;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;

using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AuthorityAltitude.Actions;

internal class ModuleParametersLookup : IAsyncKfiBrowse
{
    private readonly IClientFactory _clientFactory;

    public ModuleParametersLookup(IClientFactory client_factory)
    {
        _clientFactory = client_factory;
    }

    private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
    private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";

    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        kfi_field_settings.AddBrowseSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", "Display format to use for returned module parameters");
        kfi_field_settings.AddBrowseSetting(HIDDEN_VALUE_FORMAT, "Output Value Format", "Hidden format to use for returned module parameters");
        // The handler does not check which setting is being browsed, so both format settings get
        // the same property list.
        kfi_field_settings.SettingBrowsing += OnBrowseSetting;
        return true;
    }

    private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
    {
        try
        {
            e.Context.Logger.LogInformation("Getting list of readable properties from type AccountsPayableOcrModuleParametersData");
            // Public properties with a getter become the choices, listed in the order reflection
            // returns them.
            var properties = typeof(AccountsPayableOcrModuleParametersData)
                                    .GetProperties()
                                    .Where(p => p.CanRead)
                                    .Select(p => p.Name)
                                    .ToList();

            if (e.Context.GetService<Sdk.UI.IFormTools>().ShowChooseFromListForm(
                    "Module Parameters", "", properties, null, true, out var newSelection, null, e.Context.OwnerWindowHandle) == ActionResult.Ok)
            {
                // Appends to the existing value instead of replacing it; e.g. choosing A and B
                // adds "{A}|{B}" directly after any text already there.
                e.NewValue += string.Join("|", newSelection.Select(p => "{" + p + "}"));
            }
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");
            // Setting Cancel keeps the exception from leaving the event after it is logged and
            // shown to the user.
            e.Cancel = true;
        }
    }

    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        // Hidden data is reported only for a non-empty hidden format, the same test
        // GetFieldValuesAsync uses before filling hidden_values.
        returns_hidden_data = !string.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);
        return ActionResult.Ok;
    }

    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
        field_type = KfiFieldTypes.Text;
        return ActionResult.Ok;
    }

    public async Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
    {
        try
        {
            if (!_clientFactory.CreateApiClient<AccountsPayableOcrClient>(context, connection_settings, out var api_client))
            {
                // Returns before any list is touched, so both output lists keep their earlier
                // contents.
                return ActionResult.Error;
            }
            var display_value_format = kfi_field_settings[DISPLAY_VALUE_FORMAT].Value;
            var hidden_value_format = kfi_field_settings[HIDDEN_VALUE_FORMAT].Value;
            context.Logger.LogInformation("Getting Accounts Payable OCR Module Parameters");
            var response = await api_client.GetModuleParametersAsync(cancellation_token).ConfigureAwait(false);
            // The single fetched result feeds both formats.
            var module_parameters_data = response.Result;

            display_values.Clear();
            // The list is cleared first, so it always ends with exactly one entry, even when the
            // display format is empty.
            display_values.Add(ObjectPlaceholderReplacer.Replace(context.Logger, display_value_format, module_parameters_data));

            if (!string.IsNullOrEmpty(hidden_value_format))
            {
                // With no hidden format, hidden_values is left as passed in.
                hidden_values.Clear();
                hidden_values.Add(ObjectPlaceholderReplacer.Replace(context.Logger, hidden_value_format, module_parameters_data));
            }
            return ActionResult.Ok;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"GetFieldValuesAsync Ex: {ex.Message}");
            // Any failure, including a cancelled request, is logged and returned as Error rather
            // than thrown.
            return ActionResult.Error;
        }
    }
    public Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
    {
        // Values come only from GetFieldValuesAsync; this entry point always throws.
        throw new NotSupportedException();
    }
}
