/*
 * Code-behind for the discovery settings window; its only logic is the constructor, which loads
 * the XAML layout through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PriraTor.UI.Wpf.Framework;
using PriraTor.UI.Wpf.Theming;

namespace PriraTor.Desktop.Discovery.UI.Wpf.DiscoverySettings;

/// <summary>
/// Interaction logic for DiscoverySettingsView.xaml
/// </summary>
internal partial class DiscoverySettingsView : Window
{
    public DiscoverySettingsView()
    {
        InitializeComponent();
    }
}
