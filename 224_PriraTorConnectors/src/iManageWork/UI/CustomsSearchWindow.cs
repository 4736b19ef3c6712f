/*
 * Search window for the values of one numbered custom attribute in iManage Work, optionally scoped
 * under a parent custom alias, listing each result's Id and Description. The base window runs the
 * search through OnSearchAsync, which builds the query from the current CustomNumber and
 * ParentCustomAlias properties, so changing them after construction affects the next search.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.QueryParams;
using PriraTor.iManageWork.RestApi;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;

namespace PriraTor.Connectors.iManageWork.UI;

class CustomsSearchWindow : SearchWindowBase
{
    public int CustomNumber { get; set; }
    public string ParentCustomAlias { get; set; }

    // The form the upload action calls (autoSearch:).
    public CustomsSearchWindow(IContext context, IRestClient client, int custom_number, bool autoSearch) : this(context, client, custom_number, auto_search: autoSearch)
    {
    }

    /// <summary>
    /// The parent alias is stored as given and later sent both inside the query and as a separate
    /// call argument.
    /// </summary>
    public CustomsSearchWindow(IContext context, IRestClient client, int custom_number, string parent_custom_alias = "", bool auto_search = false, int max_results = 0) : base(context, client, auto_search, max_results)
    {
        Title = "PriraTor - iManage Work Custom Attribute Lookup";
        CustomNumber = custom_number;
        ParentCustomAlias = parent_custom_alias;
    }

    protected override async Task<IEnumerable<object>> OnSearchAsync(string search_text, CancellationToken cancellation_token)
    {
        var result = await SearchCustomsAsync(search_text).ConfigureAwait(false);

        return result.Data;
    }

    protected Task<ApiResponse<IList<Custom>>> SearchCustomsAsync(string search_text)
    {
        var query_params = new CustomsQueryParams
        {
            Query = search_text,
            ParentAlias = ParentCustomAlias,
            Limit = MaxSearchResults
        };

        // CustomNumber and the parent alias are separate arguments alongside the query, which
        // itself also carries the alias and the result Limit.
        return Client.SearchCustomAttributesAsync(CustomNumber, query_params, ParentCustomAlias);
    }

    protected override void SetupColumnBindings(ObservableCollection<DataGridColumn> columns)
    {
        // Id comes first here with the wider minimum width, the reverse of the order in
        // ClassesSearchWindow.
        columns.Add(new DataGridTextColumn()
        {
            Header = "Id",
            Binding = new Binding("Id"),
            Width = new DataGridLength(1, DataGridLengthUnitType.Star),
            MinWidth = 100
        });

        columns.Add(new DataGridTextColumn()
        {
            Header = "Description",
            Binding = new Binding("Description"),
            Width = new DataGridLength(1, DataGridLengthUnitType.Star),
            MinWidth = 60
        });
    }
}
