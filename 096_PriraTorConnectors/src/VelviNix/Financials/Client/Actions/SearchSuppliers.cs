/*
 * Runs supplier searches against the financials client, with settings that also pick the chart to
 * search. AddSettingsDefinitions registers text, checkbox and list settings under the constant
 * keys. GetSearchParamsFromSettings reads the same keys back into a SupplierSearchOptions after
 * placeholder substitution. That object is either mapped and sent by ExecuteSearchAsync, which
 * returns the client's paged collection, or passed with the localisation helper to a presenter
 * behind a modal search view in ShowSearchWindow.
 */
#nullable enable

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using PriraTor.Connectors.VelviNix.Financials.Service;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.VelviNix.Financials.UI.Presenters;
using PriraTor.Connectors.VelviNix.Financials.UI.Views;
using VelviNix.FinancialsApis;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions;

class SearchSuppliers : ISearchHandler<SupplierSearchOptions, IChartAccountDetails>
{
    /// <summary>
    /// Setting keys shared by registration and read-back. Changing a key in only one of those two
    /// places puts them out of step.
    /// </summary>
    const string FILTER_EXPRESSION = "FilterExpression";
    const string USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW = "UseFilterExpressionInSearchWindow";
    const string CHART_TYPE = "ChartType";
    const string CHART_NAME = "ChartName";
    const string BANK_ACCOUNT_NUMBER = "BankAccountNumber";
    const string BUSINESS_REGISTRATION_NUMBER = "BusinessRegistrationNumber";
    const string BUSINESS_REGISTRATION_NUMBER_2 = "BusinessRegistrationNumber2";
    const string POST_CODE = "PostCode";
    const string STATUS = "Status";
    const string SUPPLIER_NAME = "SupplierName";
    const string SUPPLIER_ACCOUNT_NUMBER = "SupplierAccountNumber";
    /// <summary>
    /// A single mapper instance, created with the handler and reused for every search it runs.
    /// </summary>
    readonly SupplierSearchMapper _supplierSearchMapper = new SupplierSearchMapper();
    /// <summary>
    /// Fixed choices for the Status list setting. The chosen string reaches
    /// SupplierSearchOptions.Status after placeholder replacement, like any text setting.
    /// </summary>
    static readonly string[] STATUS_OPTIONS = { "Active", "Inactive" };

    public void AddSettingsDefinitions(ISettings setting_definitions)
    {
        setting_definitions.AddTextSetting(FILTER_EXPRESSION, "Filter Expression", "The filter expression to use for the search");
        setting_definitions.AddCheckBoxSetting(USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW, "Use the Filter Expression in the Search Window", "Use the filter expression during searches with the search window", "true", "false");
        // Chart type and chart name start with preset values, so a newly configured search targets
        // that chart unless the user changes them.
        setting_definitions.AddTextSetting(CHART_TYPE, "Chart Type", "The chart type to search.", initial_value: "AP");
        setting_definitions.AddTextSetting(CHART_NAME, "Chart Name", "The chart name to search.", initial_value: "CAUAP");
        setting_definitions.AddTextSetting(BANK_ACCOUNT_NUMBER, "Bank Account Number", "The bank account number to search for.");
        setting_definitions.AddTextSetting(BUSINESS_REGISTRATION_NUMBER, "Business Registration Number", "The business registration number to search for. Also known as ABN in AU region, GST Business Number in NZ region, and VAT No in UK region");
        setting_definitions.AddTextSetting(BUSINESS_REGISTRATION_NUMBER_2, "Business Registration Number 2", "The NZ Business Number to search for. Only applies to NZ region.");
        // Post code passes its validation mode and initial value positionally: no validation, and
        // an empty starting value.
        setting_definitions.AddTextSetting(POST_CODE, "Post Code", "The post code to search.", ConnectorTextBoxValidations.NoValidation, string.Empty);
        setting_definitions.AddListSetting(STATUS, STATUS, "The status of the supplier.", items: STATUS_OPTIONS);
        setting_definitions.AddTextSetting(SUPPLIER_NAME, "Supplier Name", "The supplier name to search for.");
        setting_definitions.AddTextSetting(SUPPLIER_ACCOUNT_NUMBER, "Supplier Account Number", "The supplier account number to search for.");
    }

    public string DefaultDisplayValueFormat => "{Description}";

    public SupplierSearchOptions GetSearchParamsFromSettings(IContext context, ISettings search_settings)
    {
        // Every text and list value passes through ReplacePlaceholders, including the preset chart
        // values and the Status choice. Only the checkbox is read directly, as a flag.
        return new SupplierSearchOptions
        {
            FilterExpression = context.ReplacePlaceholders(search_settings[FILTER_EXPRESSION].Value),
            UseFilterExpressionInSearchWindow = search_settings[USE_FILTER_EXPRESSION_IN_SEARCH_WINDOW].Checked,
            BusinessRegistrationNumber = context.ReplacePlaceholders(search_settings[BUSINESS_REGISTRATION_NUMBER].Value),
            BusinessRegistrationNumber2 = context.ReplacePlaceholders(search_settings[BUSINESS_REGISTRATION_NUMBER_2].Value),
            BankAccountNumber = context.ReplacePlaceholders(search_settings[BANK_ACCOUNT_NUMBER].Value),
            ChartName = context.ReplacePlaceholders(search_settings[CHART_NAME].Value),
            ChartType = context.ReplacePlaceholders(search_settings[CHART_TYPE].Value),
            PostCode = context.ReplacePlaceholders(search_settings[POST_CODE].Value),
            Status = context.ReplacePlaceholders(search_settings[STATUS].Value),
            SupplierName = context.ReplacePlaceholders(search_settings[SUPPLIER_NAME].Value),
            SupplierAccountNumber = context.ReplacePlaceholders(search_settings[SUPPLIER_ACCOUNT_NUMBER].Value)
        };
    }

    public IApiCollection<IChartAccountDetails> ExecuteSearchAsync(IContext context, IFinancialsClient client, SupplierSearchOptions search_params, int page_size, CancellationToken cancellation_token)
    {
        context.Logger.LogInformation("Searching suppliers list");

        // The search options are mapped to the client's request type, with true passed as the
        // mapper's second argument.
        var suppliersearch = _supplierSearchMapper.Map(search_params, true);
        // The caller's page size is passed through unchanged; no setting affects paging.
        RequestOptions options = new RequestOptions(page_size);
        // The client's collection is returned directly, without awaiting or enumerating it.
        return client.SearchSupplierListAsync(suppliersearch, options, cancellation_token);
    }

    /// <summary>The interface's form of ShowSearchWindow (its result names differ from this class's).</summary>
    (ActionResult, IChartAccountDetails) ISearchHandler<SupplierSearchOptions, IChartAccountDetails>.ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position,
        IEnumerable<string> display_fields, SupplierSearchOptions search_params, List<IChartAccountDetails> initial_search_results) =>
        ShowSearchWindow(context, client, localisation, form_position, display_fields, search_params, initial_search_results);

    /// <summary>
    /// Public form whose selected item is nullable. The explicit interface member above forwards
    /// here.
    /// </summary>
    public ( ActionResult action_result, IChartAccountDetails? selected_item ) ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position, IEnumerable<string> display_fields, SupplierSearchOptions search_params, List<IChartAccountDetails>? initial_search_results)
    {
        SearchView view = new SearchView();

        // Unlike the other search presenters built in these actions, this one also receives the
        // localisation helper.
        SupplierSearchPresenter presenter = new SupplierSearchPresenter(
            context.Logger,
            client,
            localisation,
            display_fields,
            search_params,
            initial_search_results);

        // The view is wired to the presenter before it is shown, so the presenter's SelectedItem
        // is the one read once the dialog closes.
        presenter.AttachView(view);

        context.Logger.LogInformation("Showing Supplier Search");
        // Anything other than a true dialog result, including false or a possible null, is treated
        // as cancellation.
        if (context.GetService<IWindowManager>().ShowDialog(view, form_position, context.OwnerWindowHandle) == true)
        {
            return (ActionResult.Ok, presenter.SelectedItem);
        }
        else
        {
            // Cancel always carries a null item, whatever the presenter holds.
            return (ActionResult.Cancel, null);
        }
    }
}
