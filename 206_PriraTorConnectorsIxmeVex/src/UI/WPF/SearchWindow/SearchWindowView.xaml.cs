using System.Windows;

namespace PriraTor.Connectors.IxmeVex.UI.WPF.SearchWindow;

/// <summary>
/// Missing from the shipped part: the search window's code-behind; the presenter sets its DataContext.
/// </summary>
public partial class SearchWindowView : Window
{
    public SearchWindowView()
    {
        InitializeComponent();
    }
}
