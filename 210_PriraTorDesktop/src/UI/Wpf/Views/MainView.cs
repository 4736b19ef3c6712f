/*
 * Code-behind for the main user control: it loads its XAML and, when a toolbar finishes loading,
 * hides that toolbar's overflow area.
 */
using PriraTor.UI.Wpf.Themes;
using System.Windows.Controls;
using System.Windows;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.UI.Wpf.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.UI.Wpf.Views
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    internal partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on Loaded because the toolbar's control template has been applied by then, so
        /// FindName can locate its named parts.
        /// </summary>
        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            var toolBar = sender as ToolBar;

            var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;

            // A template with no part named OverflowGrid is left unchanged.
            if (overflowGrid != null) {
                overflowGrid.Visibility = Visibility.Collapsed;
            }
        }
    }
}
