using System.Windows;

namespace PriraTor.Connectors.Shared.UI.Wpf.CustomMessageBox;

/// <summary>
///     Interaction logic for CustomMessageBoxView.xaml
/// </summary>
public partial class CustomMessageBoxView
{
    public CustomMessageBoxView()
    {
        InitializeComponent();
    }
}
