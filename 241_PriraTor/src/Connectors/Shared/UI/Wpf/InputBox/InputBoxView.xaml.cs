namespace PriraTor.Connectors.Shared.UI.Wpf.InputBox;

/// <summary>
/// Interaction logic for InputBoxView.xaml
/// </summary>
public partial class InputBoxView
{
    public InputBoxView()
    {
        InitializeComponent();
    }
}
