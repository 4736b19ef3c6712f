/*
 * One column of a SortableDataGrid: a property name used as binding path and sort key, a caption
 * for the header, and an observable, nullable sort order.
 */
using System.Windows;

using PriraTor.Connectors.AuthorityAltitude.OData;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.SortableGrid
{
    public class DisplayMember : ObservableObject
    {
        private SortOrder? _sortOrder;

        public DisplayMember(string name, string caption)
        {
            Name = name;
            Caption = caption;
        }
        public string Caption { get; }
        public string Name { get; }

        public SortOrder? SortOrder 
        { 
            get => _sortOrder;
            set
            {
                // Notifies only on a real change, so clearing every member to null raises
                // notifications only for the members that had an order.
                if (value != _sortOrder)
                {
                    _sortOrder = value;
                    NotifyPropertyChanged();
                }
            } 
        }
    }
}
