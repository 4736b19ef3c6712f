/*
 * Code-behind for the Discovery profile view; its constructor only loads the XAML-defined content
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Discovery.UI.Wpf.DiscoverySettings
{
    /// <summary>
    /// Interaction logic for DiscoveryProfileView.xaml
    /// </summary>
    public partial class DiscoveryProfileView : UserControl
    {
        public DiscoveryProfileView()
        {
            InitializeComponent();
        }
    }
}
