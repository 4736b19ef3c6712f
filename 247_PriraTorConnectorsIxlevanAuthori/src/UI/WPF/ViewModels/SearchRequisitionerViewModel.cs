/*
 * Configures the requisitioner search dialog with four result columns that match its four search
 * fields one to one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixlevan.Authority.Purchases.WebApi;

namespace PriraTor.Connectors.IxlevanAuthority.UI.WPF.ViewModels
{
    internal class SearchRequisitionerViewModel : SearchWindowViewModel<RequisitionerData>
    {
        public SearchRequisitionerViewModel()
        {
            WindowTitle = "Search for Requisitioner";

            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new(nameof(RequisitionerData.RequisitionerId), "Requisitioner ID"),
                new(nameof(RequisitionerData.RequisitionerName), "Requisitioner Name"),
                new(nameof(RequisitionerData.RequisitionerPosition), "Requisitioner Position"),
                new(nameof(RequisitionerData.PositionName), "Position Name")
            };

            // Requisitioner ID is the only Integer field and needs a whole-number term; the name
            // and both position fields are String and get the three text matches.
            SearchFields = new List<SearchField>
            {
                new(nameof(RequisitionerData.RequisitionerId), "Requisitioner ID", FieldDataTypes.Integer),
                new(nameof(RequisitionerData.RequisitionerName), "Requisitioner Name", FieldDataTypes.String),
                new(nameof(RequisitionerData.RequisitionerPosition), "Requisitioner Position", FieldDataTypes.String),
                new(nameof(RequisitionerData.PositionName), "Position Name", FieldDataTypes.String),
            };
        }
    }
}
