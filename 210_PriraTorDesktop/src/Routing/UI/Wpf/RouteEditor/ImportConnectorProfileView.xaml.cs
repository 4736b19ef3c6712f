using System.Windows.Controls;

namespace PriraTor.Desktop.Routing.UI.Wpf.RouteEditor {
    internal partial class ImportConnectorProfileView : UserControl {
        /// <summary>
        /// Default view constructor.
        /// </summary>
        public ImportConnectorProfileView() {
            InitializeComponent();
        }
    }
}
