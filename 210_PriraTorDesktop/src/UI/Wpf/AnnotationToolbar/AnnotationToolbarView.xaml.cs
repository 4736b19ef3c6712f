/*
 * Code-behind for the annotation toolbar control. It builds the XAML content, and when a toolbar
 * loads it hides the overflow grid that the toolbar's template defines.
 */
using System.Windows;
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;
using ToolBar = System.Windows.Controls.ToolBar;

namespace PriraTor.Desktop.UI.Wpf.AnnotationToolbar;

internal partial class AnnotationToolbarView : UserControl
{
    public AnnotationToolbarView()
    {
        InitializeComponent();
    }

    private void ToolBar_Loaded(object sender, RoutedEventArgs e)
    {
        // FindName searches only the applied template. If the sender is not a ToolBar or the
        // template has no element named OverflowGrid, nothing changes. Collapsed means the grid
        // takes no layout space.
        if (sender is ToolBar tool_bar && tool_bar.Template.FindName("OverflowGrid", tool_bar) is FrameworkElement overflow_grid)
        {
            overflow_grid.Visibility = Visibility.Collapsed;
        }
    }
}
