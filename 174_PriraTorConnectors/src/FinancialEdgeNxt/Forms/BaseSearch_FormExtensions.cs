using System.Collections.Generic;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.FinancialEdgeNxt.Forms
{
    /// <summary>
    /// Missing from the shipped part: the search form's ShowDialog in the other forms its callers use: the sixth
    /// argument named allow_multi_select (the account browse; it is the form's allow_refresh flag), and a selection of
    /// no particular type (the transaction code browse, whose result is read through its properties).
    /// </summary>
    internal static class BaseSearch_FormExtensions
    {
        public static DialogResult ShowDialog<DataType>(this BaseSearch_Form form, IContext context, ISetting form_position, nint owner_handle, string title,
            BaseSearch_Form.SearchDelegate search_handler, bool allow_multi_select, IEnumerable<object> initial_search_results, out DataType selection)
            where DataType : class, new()
            => form.ShowDialog(context, form_position, owner_handle, title, search_handler, allow_multi_select, initial_search_results, out selection);

        public static DialogResult ShowDialog(this BaseSearch_Form form, IContext context, ISetting form_position, nint owner_handle, string title,
            BaseSearch_Form.SearchDelegate search_handler, bool allow_refresh, IEnumerable<object> initial_search_results, out object selection)
            => form.ShowDialog<object>(context, form_position, owner_handle, title, search_handler, allow_refresh, initial_search_results, out selection);
    }
}
