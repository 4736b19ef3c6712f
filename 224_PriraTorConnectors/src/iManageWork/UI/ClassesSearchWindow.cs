/*
 * Search window that looks up iManage Work classes by text through the REST client and shows each
 * result's Description and Id in a grid. The base window drives the search and calls
 * OnSearchAsync, and SearchClassesAsync is virtual so a subclass can narrow the query.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.QueryParams;
using PriraTor.iManageWork.RestApi.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;

namespace PriraTor.Connectors.iManageWork.UI;

class ClassesSearchWindow : SearchWindowBase
{
    // The form the upload action calls (autoSearch:).
    public ClassesSearchWindow(IContext context, IRestClient client, bool autoSearch) : this(context, client, auto_search: autoSearch)
    {
    }

    /// <summary>
    /// max_results goes to the base and is read back as MaxSearchResults to set the query Limit.
    /// </summary>
    public ClassesSearchWindow(IContext context, IRestClient client, bool auto_search = false, int max_results = 0) : base(context, client, auto_search, max_results)
    {
        Title = "PriraTor - iManage Work Class Lookup";
    }

    protected override async Task<IEnumerable<object>> OnSearchAsync(string search_text, CancellationToken cancellation_token)
    {
        var result = await SearchClassesAsync(search_text).ConfigureAwait(false);

        // Only the Data part of the API response is handed back to the base window.
        return result.Data;
    }

    protected virtual Task<ApiResponse<IList<Class>>> SearchClassesAsync(string search_text)
    {
        var query_params = new ClassesQueryParams
        {
            Query = search_text,
            Limit = MaxSearchResults
        };

        // SubClassesSearchWindow overrides this method to pass its ParentClass as the second
        // argument instead.
        return Client.SearchClassesAsync(query_params, "");
    }

    protected override void SetupColumnBindings(ObservableCollection<DataGridColumn> columns)
    {
        columns.Add(new DataGridTextColumn()
        {
            Header = "Description",
            Binding = new Binding("Description"),
            Width = new DataGridLength(1, DataGridLengthUnitType.Star),
            MinWidth = 100
        });

        columns.Add(new DataGridTextColumn()
        {
            Header = "Id",
            Binding = new Binding("Id"),
            Width = new DataGridLength(1, DataGridLengthUnitType.Star),
            MinWidth = 60
        });
    }
}
