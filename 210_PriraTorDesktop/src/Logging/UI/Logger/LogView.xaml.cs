/*
 * Code-behind for the log view control; it only loads its XAML.
 */
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Logging.UI.Logger;

internal partial class LogView : UserControl
{
    public LogView()
    {
        InitializeComponent();
    }
}
