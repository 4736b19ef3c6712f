/*
 * Code-behind for a field input user control; it only loads its XAML.
 */
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;

internal partial class KfiFieldInputView : UserControl
{
    public KfiFieldInputView()
    {
        InitializeComponent();
    }
}
