/*
 * Generic field browse for one list type. It opens a simple search window whose queries go to the
 * search handler with an API client made from the connection settings. The record the user picks
 * becomes the field's display value and, when a hidden format is set, its hidden value. Both
 * values come from format strings whose {Property} placeholders are filled from that record.
 * Values can only be had through the dialog; the non-interactive fetch reports NotSupported.
 */
using Ixlevan.AuthorityAltitude.WebApi.AccountsPayable;
using PriraTor.Connectors.AuthorityAltitude.UI.WPF;
using PriraTor.Connectors.AuthorityAltitude.UI.WPF.SimpleSearch;
using PriraTor.Connectors.AuthorityAltitude.Utils;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AuthorityAltitude.Actions;

/// <summary>
/// Written for the build: the field browse Client.Connector registers for each accounts-payable list. It opens the simple
/// search window over the list (through its search handler) and returns the picked record formatted by the display and
/// hidden value formats ({Property} placeholders, as ModuleParametersLookup formats the module parameters).
/// </summary>
internal class Search<TDataModel, TViewModel> : IAsyncKfiBrowse
    where TDataModel : class
    where TViewModel : SimpleSearchViewModel<TDataModel>, new()
{
    private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
    private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";
    private const string SEARCH_FORM_POSITION = "SearchFormPosition";

    /// <summary>
    /// Makes the API client for each dialog; no client is kept between calls.
    /// </summary>
    private readonly IClientFactory _clientFactory;
    private readonly ISearchHandler<TDataModel> _searchHandler;

    public Search(IClientFactory client_factory, ISearchHandler<TDataModel> search_handler)
    {
        _clientFactory = client_factory;
        _searchHandler = search_handler;
    }

    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        kfi_field_settings.AddTextSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", "Display format of the chosen record, e.g. {Description}");
        kfi_field_settings.AddTextSetting(HIDDEN_VALUE_FORMAT, "Output Value Format", "Hidden output format of the chosen record, e.g. {Code}");
        kfi_field_settings.AddTextSetting(SEARCH_FORM_POSITION, "Search Form - Position", string.Empty);
        // Only where the search form was last placed, so hidden from the settings list (as BrowseNameRegisterLinks does).
        kfi_field_settings[SEARCH_FORM_POSITION].Visible = false;
        return true;
    }

    /// <summary>
    /// A hidden value exists only when its format is set. This matches ShowBrowseDialogAsync, which
    /// fills hidden_values only in that case.
    /// </summary>
    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        returns_hidden_data = !string.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);
        return ActionResult.Success;
    }

    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
        field_type = KfiFieldTypes.BrowseDialog;
        return ActionResult.Success;
    }

    /// <summary>
    /// Runs synchronously and wraps each outcome in a completed task. The cancellation token
    /// reaches only the handler's searches.
    /// </summary>
    public Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
    {
        try
        {
            // Without a client, nothing is shown and Error is returned.
            if (!_clientFactory.CreateApiClient(context, connection_settings, out AccountsPayableOcrClient client))
            {
                return Task.FromResult(ActionResult.Error);
            }

            var presenter = new SimpleSearchPresenter<TDataModel, TViewModel>(context.Logger)
            {
                SearchFunction = (odata_query, force_refresh) => _searchHandler.SearchAsync(client, odata_query, cancellation_token)
            };

            // Anything other than a true dialog result with a picked record counts as the user
            // cancelling, not as an error.
            if (DialogUtil.ShowSimpleSearch(presenter, context, kfi_field_settings[SEARCH_FORM_POSITION], out var selected_item) != true || selected_item == null)
            {
                return Task.FromResult(ActionResult.UserCancelled);
            }

            // The list is replaced, not appended to: a record with Description "Office Supplies"
            // and format "{Description}" leaves display_values holding just "Office Supplies".
            display_values.Clear();
            display_values.Add(ObjectPlaceholderReplacer.Replace(context.Logger, kfi_field_settings[DISPLAY_VALUE_FORMAT].Value, selected_item));

            var hidden_value_format = kfi_field_settings[HIDDEN_VALUE_FORMAT].Value;
            // With no hidden format, the caller's hidden_values are left as they were.
            if (!string.IsNullOrEmpty(hidden_value_format))
            {
                hidden_values.Clear();
                hidden_values.Add(ObjectPlaceholderReplacer.Replace(context.Logger, hidden_value_format, selected_item));
            }

            return Task.FromResult(ActionResult.Success);
        }
        catch (Exception ex)
        {
            // Any failure, in the client, the window or the formatting, is logged in full,
            // reported to the user and returned as Error.
            context.Logger.LogWarning(ex, $"{ex}");
            context.LogUserErrorMessage("ShowBrowseDialogAsync Ex: " + ex.Message);
            return Task.FromResult(ActionResult.Error);
        }
    }

    /// <summary>
    /// A record is only had by picking it in the search window.
    /// </summary>
    public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
    {
        return Task.FromResult(ActionResult.NotSupported);
    }
}
