using System.Windows.Forms;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI.WPF.ViewModels;

/// <summary>
/// A result column of the search window; only SortOrder changes after construction, and it raises a change
/// notification (the grid re-sorts on it).
/// </summary>
public class DisplayMember : ObservableObject
{
    private SortOrder _sortOrder;

    public DisplayMember(string name, string caption)
    {
        Name = name;
        Caption = caption;
    }

    public string Caption { get; }

    public string Name { get; }

    public SortOrder SortOrder
    {
        get => _sortOrder;
        set
        {
            if (value == _sortOrder) return;
            _sortOrder = value;
            NotifyPropertyChanged(nameof(SortOrder));
        }
    }
}
