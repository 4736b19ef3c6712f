/*
 * Sets up the search dialog for requisitioners: a title, four result columns and the same four
 * properties as search fields. Names come from nameof on the data type, so columns and filters
 * track its property names.
 */
using Ixlevan.AuthorityAltitude.WebApi.AccountsPayable;
using PriraTor.Connectors.AuthorityAltitude.UI.WPF.SortableGrid;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.SimpleSearch;

internal class SearchRequisitionerViewModel : SimpleSearchViewModel<RequisitionerData>
{
    public SearchRequisitionerViewModel()
    {
        WindowTitle = "Search for Requisitioner";

        DisplayMembers = new ObservableCollection<DisplayMember>
        {
            new DisplayMember(nameof(RequisitionerData.RequisitionerId), "Requisitioner ID"),
            new DisplayMember(nameof(RequisitionerData.RequisitionerName), "Requisitioner Name"),
            new DisplayMember(nameof(RequisitionerData.RequisitionerPosition), "Requisitioner Position"),
            new DisplayMember(nameof(RequisitionerData.PositionName), "Position Name")
        };

        // Only the ID is an Integer field, so it is searched with Equals on a parsed number; the
        // other three offer Contains, Starts With and Ends With.
        SearchFields = new List<SearchField>
        {
            new SearchField(
                nameof(RequisitionerData.RequisitionerId), "Requisitioner ID", FieldDataTypes.Integer),
            new SearchField(
                nameof(RequisitionerData.RequisitionerName), "Requisitioner Name", FieldDataTypes.String),
            new SearchField(
                nameof(RequisitionerData.RequisitionerPosition), "Requisitioner Position", FieldDataTypes.String),
            new SearchField(
                nameof(RequisitionerData.PositionName), "Position Name", FieldDataTypes.String)
        };
    }
}
