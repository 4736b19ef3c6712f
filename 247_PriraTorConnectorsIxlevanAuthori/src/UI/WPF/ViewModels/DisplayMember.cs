/*
 * Describes one result column: the data-model property name, which is also used as the sort path,
 * its caption, and an optional SortOrder that notifies only on real changes.
 */
using PriraTor.Connectors.IxlevanAuthority.OData;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.IxlevanAuthority.UI.WPF.ViewModels
{
    public class DisplayMember : ObservableObject
    {
        /// <summary>
        /// Null means unsorted, so the presenter adds no OrderBy for this column.
        /// </summary>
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
            get
            {
                return _sortOrder;
            }
            set
            {
                if (value != _sortOrder)
                {
                    _sortOrder = value;
                    NotifyPropertyChanged(nameof(SortOrder));
                }
            }
        }
    }
}
