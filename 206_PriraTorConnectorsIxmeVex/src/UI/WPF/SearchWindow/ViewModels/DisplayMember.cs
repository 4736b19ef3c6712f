/*
 * Describes one result column. Name and Caption are fixed at construction. SortOrder is a Windows
 * Forms SortOrder that starts as None and raises a property-change notification only when it is
 * set to a different value.
 */
using PriraTor.UI.Wpf.Framework;
using System.Windows.Forms;

namespace PriraTor.Connectors.IxmeVex.UI.WPF.SearchWindow.ViewModels
{
    public class DisplayMember : ObservableObject
    {
        private SortOrder _sortOrder;
        public string Caption { get; }
        public string Name { get; }
        public SortOrder SortOrder { 
            get
            { 
                return _sortOrder;
            } 
            set
            {
                if (value != _sortOrder)
                {
                    _sortOrder = value;
                    NotifyPropertyChanged();
                }
            } 
        }
        public DisplayMember(string name, string caption) 
        { 
            Name = name;
            Caption = caption;
        }
    }
}
