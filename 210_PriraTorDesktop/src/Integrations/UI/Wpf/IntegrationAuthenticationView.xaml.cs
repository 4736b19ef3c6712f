using System.Windows.Controls;
using PriraTor.UI.Wpf.Controls;

namespace PriraTor.Desktop.Integrations.UI.Wpf;

/// <summary>
/// Interaction logic for IntegrationAuthenticationView.xaml
/// </summary>
internal partial class IntegrationAuthenticationView
{
	public IntegrationAuthenticationView()
	{
		InitializeComponent();
	}
}
