/*
 * Code-behind for the output connector profile view; it only builds the component tree from its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;

internal partial class OutputConnectorProfileView : UserControl
{
    public OutputConnectorProfileView()
    {
        InitializeComponent();
    }
}
