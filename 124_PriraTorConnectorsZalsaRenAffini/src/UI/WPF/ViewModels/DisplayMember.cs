/*
 * A result column with a fixed name and caption and a sort order that can be changed.
 */
using System.Windows.Forms;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.ViewModels;
public class DisplayMember : ObservableObject
{
			public DisplayMember(string name, string caption)
			{
				Name = name;
                Caption = caption;
			}
			public string Caption { get; }
            public string Name { get; }

            private SortOrder _sortOrder;
			public SortOrder SortOrder
			{
				get => _sortOrder;
				set
				{
					// Assigning the current value returns early, so no change notification is
					// raised.
					if (value == _sortOrder) return;
					_sortOrder = value;
					NotifyPropertyChanged(nameof(SortOrder));
				}
			}
		}
