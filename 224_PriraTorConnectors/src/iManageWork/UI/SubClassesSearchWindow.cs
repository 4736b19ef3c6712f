/*
 * Narrows the class lookup to subclasses of one parent class by overriding only the query step of
 * ClassesSearchWindow; the search flow and grid columns are inherited unchanged.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriraTor.Connectors.iManageWork.UI;

class SubClassesSearchWindow : ClassesSearchWindow
{
    public string ParentClass { get; set; }

    // The form the upload action calls (autoSearch:).
    public SubClassesSearchWindow(IContext context, IRestClient client, string parent_class, bool autoSearch) : this(context, client, parent_class, auto_search: autoSearch)
    {
    }

    public SubClassesSearchWindow(IContext context, IRestClient client, string parent_class, bool auto_search = false, int max_results = 0) : base(context, client, auto_search, max_results)
    {
        Title = "PriraTor - iManage Work SubClass Lookup";
        ParentClass = parent_class;
    }

    protected override Task<ApiResponse<IList<Class>>> SearchClassesAsync(string search_text)
    {
        var query_params = new PriraTor.iManageWork.RestApi.QueryParams.ClassesQueryParams
        {
            Query = search_text,
            Limit = MaxSearchResults
        };

        // Same query as the base window except that ParentClass is passed as the second argument;
        // it is read at search time, so changing it later affects the next search.
        return Client.SearchClassesAsync(query_params, ParentClass);
    }
}
