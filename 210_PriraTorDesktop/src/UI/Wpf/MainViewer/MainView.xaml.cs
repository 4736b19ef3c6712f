namespace PriraTor.Desktop.UI.Wpf.MainViewer;

/// <summary>
///     Interaction logic for MainView.xaml
/// </summary>
internal partial class MainView
{
    public MainView()
    {
        // Loads the XAML, which creates the named elements used by the partial class.
        InitializeComponent();
    }
}
