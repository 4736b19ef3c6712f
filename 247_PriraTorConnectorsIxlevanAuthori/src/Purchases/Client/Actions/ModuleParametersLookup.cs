/*
 * Provides a text field whose value is built from the accounts payable OCR module parameters. Two
 * settings hold a display format and an optional hidden format. Browsing either setting lists the
 * readable property names of the parameters type and appends the chosen names as "{Name}" tokens
 * joined by "|". When values are requested, an API client is created from the connection settings,
 * the parameters are fetched once, and each format is passed with that object to
 * ObjectPlaceholderReplacer. Whether a hidden format is set also decides whether the field reports
 * hidden data.
 */
using Ixlevan.Authority.Purchases.WebApi;
using PriraTor.Connectors.IxlevanAuthority.Purchases.Actions;
using PriraTor.Connectors.IxlevanAuthority.Utils;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Client.Actions;

internal class ModuleParametersLookup : IAsyncKfiBrowse
{
    private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
    private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";

    // Need to use IClientFactory rather than directly using apiClient because we need to be
    // able to clean up the client at the end of the method, otherwise the session will still
    // be open even after closing the jetform
    private readonly IClientFactory _clientFactory;

    public ModuleParametersLookup(IClientFactory client_factory)
    {
        _clientFactory = client_factory;
    }

    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        // Format to return as the displayed value of the field in the jetform
        kfi_field_settings.AddBrowseSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", "Display format to use for returned module parameters");

        // Format to return as the hidden output value of the field in the jetform
        kfi_field_settings.AddBrowseSetting(HIDDEN_VALUE_FORMAT, "Output Value Format", "Hidden format to use for returned module parameters");

        // The same handler serves both settings, so the display and hidden formats offer the same
        // browse list.
        kfi_field_settings.SettingBrowsing += OnBrowseSetting;

        return true;
    }

    private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
    {
        try
        {
            e.Context.Logger.LogInformation($"Getting list of readable properties from type {typeof(AccountsPayableOcrModuleParametersData).Name}");

            // The names come from reflection, so any readable property added to the parameters
            // type appears in the list with no change here.
            List<string> allPlaceholders =
                [.. typeof(AccountsPayableOcrModuleParametersData)
                .GetProperties()
                .Where(p => p.CanRead)
                .Select(p => p.Name)];

            if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Module Parameters", "", allPlaceholders, null, true, out IEnumerable<string>? pickedValues, null, e.Context.OwnerWindowHandle) == ActionResult.ReturnOk)
            {
                // The picks are appended rather than replacing the value: picking A and B when the
                // value is "x" gives "x{A}|{B}", with no separator before the first new token.
                e.NewValue += string.Join("|", pickedValues.Select(p => "{" + p + "}"));
            }
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, $"{ex}");
            e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
            e.Cancel = true;
        }
    }

    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        // This is true only when a hidden format is set, which matches GetFieldValuesAsync filling
        // hidden_values only in that case.
        returns_hidden_data = !String.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);

        return ActionResult.ReturnOk;
    }

    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
        // The field is always reported as text, whatever the formats hold.
        field_type = KfiFieldTypes.Text;

        return ActionResult.ReturnOk;
    }

    public async Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
    {
        try
        {
            // Get an API client from the factory
            if (!_clientFactory.CreateApiClient(context, connection_settings, out AccountsPayableOcrClient api_client))
            {
                // If no client can be created, the field fails and neither value list is touched.
                return ActionResult.Failure;
            }

            // Get settings
            string display_value_format = kfi_field_settings[DISPLAY_VALUE_FORMAT].Value;

            string hidden_value_format = kfi_field_settings[HIDDEN_VALUE_FORMAT].Value;

            context.Logger.LogInformation($"Getting Accounts Payable OCR Module Parameters");

            // A single call fetches all the parameters, and both formats are filled from this one
            // object.
            AccountsPayableOcrModuleParametersData result = (await api_client.GetModuleParametersAsync(cancellation_token).ConfigureAwait(false)).Result;

            display_values.Clear();
            // display_values always ends with exactly one entry, and an empty display format is
            // still passed to Replace.
            display_values.Add(ObjectPlaceholderReplacer.Replace(context.Logger, display_value_format, result));

            // With no hidden format, hidden_values is left as the caller supplied it rather than
            // cleared.
            if (!String.IsNullOrEmpty(hidden_value_format))
            {
                hidden_values.Clear();
                hidden_values.Add(ObjectPlaceholderReplacer.Replace(context.Logger, hidden_value_format, result));
            }

            return ActionResult.ReturnOk;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, $"{ex}");
            context.LogUserErrorMessage("GetFieldValuesAsync Ex: " + ex.Message);
            // Any exception, including cancellation through the token, is logged, shown to the
            // user and turned into Failure rather than rethrown.
            return ActionResult.Failure;
        }
    }

    public Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
    {
        // No browse dialog exists for this field; its values come only from GetFieldValuesAsync.
        throw new NotSupportedException();
    }
}
