/*
 * Describes one result column by name and caption, with a sort direction taken from the Windows
 * Forms SortOrder enum. The presenter matches Name against the saved sort field and copies the
 * saved sort order into SortOrder.
 */
using PriraTor.UI.Wpf.Framework;
using System.Windows.Forms;

namespace PriraTor.Connectors.Leap.UI.WPF.ViewModels
{
    public class DisplayMember : ObservableObject
    {
        private SortOrder _sortOrder = SortOrder.None;

        public DisplayMember(string name, string caption)
        {
            Name = name;
            Caption = caption;
        }
        public string Caption { get; }
        public string Name { get; }

        public SortOrder SortOrder
        {
            get
            {
                return _sortOrder;
            }
            set
            {
                // Raises PropertyChanged only on a real change, so assigning the same value fires
                // no notification.
                if (value != _sortOrder)
                {
                    _sortOrder = value;
                    NotifyPropertyChanged();
                }
            }
        }
    }
}
