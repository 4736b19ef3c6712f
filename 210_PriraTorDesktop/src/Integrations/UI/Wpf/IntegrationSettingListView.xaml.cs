using System.Windows;
using System.Windows.Controls;

namespace PriraTor.Desktop.Integrations.UI.Wpf;

/// <summary>
/// Written for the build: the settings list of the connector profile views (IntegrationSettingListView.xaml).
/// A PasswordBox's password can't be bound, so the password template copies it to and from the setting's Value.
/// </summary>
internal partial class IntegrationSettingListView
{
	public IntegrationSettingListView()
	{
		InitializeComponent();
	}

	private void OnPasswordLoaded(object sender, RoutedEventArgs e)
	{
		var box = (PasswordBox)sender;
		box.Password = (box.DataContext as IntegrationSettingViewModel)?.Value ?? string.Empty;
	}

	private void OnPasswordChanged(object sender, RoutedEventArgs e)
	{
		var box = (PasswordBox)sender;
		if (box.DataContext is IntegrationSettingViewModel setting && setting.Value != box.Password)
		{
			setting.Value = box.Password;
		}
	}
}
