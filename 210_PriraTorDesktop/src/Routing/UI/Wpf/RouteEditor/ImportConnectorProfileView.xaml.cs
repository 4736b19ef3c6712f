/*
 * Code-behind for the import connector profile editor view, which only initialises its XAML
 * content.
 */
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Routing.UI.Wpf.RouteEditor {
    internal partial class ImportConnectorProfileView : UserControl {
        public ImportConnectorProfileView() {
            InitializeComponent();
        }
    }
}
