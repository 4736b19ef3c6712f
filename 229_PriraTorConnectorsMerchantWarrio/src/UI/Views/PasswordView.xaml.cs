/*
 * A modal password dialog. The caller sets InputTooltip, calls ShowDialog and, on a true result,
 * reads Password, which comes straight from the PasswordBox.
 */
using System.Windows;
using System.Windows.Controls;

namespace PriraTor.Connectors.MerchantWarrior.UI.Views;

/// <summary>
/// Interaction logic for PasswordView.xaml
/// </summary>
public partial class PasswordView : Window
{
	// ===================================================================================

	public PasswordView()
	{
		InitializeComponent();
	}

	// ===================================================================================

	/// <summary>
	/// InputToolip property identifier.
	/// </summary>
	private static readonly DependencyProperty InputTooltipProperty = DependencyProperty.Register(nameof(InputTooltip), typeof(string), typeof(PasswordView), new PropertyMetadata("Enter Password:"));

	// -----------------------------------------------------------------------------------

	/// <summary>
	/// The optional input tooltip.
	/// </summary>
	public string InputTooltip
	{
		get
		{
			// This returns the registered default "Enter Password:" until a caller sets a value.
			// Connector sets its own text before showing the dialog.
			return GetValue(InputTooltipProperty) as string;
		}
		set
		{
			SetValue(InputTooltipProperty, value);
		}
	}

	// -----------------------------------------------------------------------------------

	/// <summary>
	/// The password.
	/// </summary>
	public string Password
	{
		get
		{
			return PasswordBox.Password;
		}
	}

	// ===================================================================================

	private void OkButton_Click(object sender, RoutedEventArgs e)
	{
		// Setting DialogResult closes a window shown with ShowDialog and makes that call return
		// true. Closing any other way returns false, which Connector treats as a cancel.
		DialogResult = true;
	}

	// ===================================================================================
}
