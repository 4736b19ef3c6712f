/*
 * Code-behind for the logger window; it only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PriraTor.Desktop.Logging.UI.Logger;

internal partial class LoggersView
{
	public LoggersView()
	{
		InitializeComponent();
	}
}
