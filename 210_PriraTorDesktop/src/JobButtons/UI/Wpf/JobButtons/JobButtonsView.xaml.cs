/*
 * Loads the markup for this user control and adds no further logic.
 */
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons;

internal partial class JobButtonsView : UserControl
{
    public JobButtonsView()
    {
        InitializeComponent();
    }
}
