/*
 * Code-behind for the WPF authentication dialog window; its constructor only loads the XAML
 * content through InitializeComponent.
 */
using System.Windows.Controls;
using System.Windows.Interop;
using PriraTor.UI.Wpf.Controls;
using PriraTor.UI.Wpf.Styles;

namespace PriraTor.Desktop.Integrations.UI.Wpf;

/// <summary>
/// Interaction logic for IntegrationAuthenticationDialog.xaml
/// </summary>
internal partial class IntegrationAuthenticationDialog
{
	public IntegrationAuthenticationDialog()
	{
		InitializeComponent();
	}
}
