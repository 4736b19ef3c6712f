/*
 * Code-behind for the log tab header control; it only loads its XAML.
 */
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Logging.UI.Logger;

internal partial class LogTabHeader : UserControl
{
    public LogTabHeader()
    {
        InitializeComponent();
    }
}
