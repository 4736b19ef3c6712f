using System.Windows.Controls;

namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;

internal partial class KfiFieldInputView : UserControl
{
    public KfiFieldInputView()
    {
        InitializeComponent();
    }
}
