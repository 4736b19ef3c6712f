using System.Windows;

namespace PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF;

/// <summary>
/// Missing from the shipped part: the search window's code-behind; the presenter sets its DataContext.
/// </summary>
public partial class SearchWindow : Window
{
    public SearchWindow()
    {
        InitializeComponent();
    }
}
