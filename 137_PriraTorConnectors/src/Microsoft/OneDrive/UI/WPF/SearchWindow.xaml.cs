/*
 * Code-behind for the search window; its constructor only loads the layout defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using PriraTor.Connectors.Microsoft.OneDrive.UI.WPF.ViewModels;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI.WPF;

public partial class SearchWindow : Window
{
    public SearchWindow()
    {
        this.InitializeComponent();
    }
}
