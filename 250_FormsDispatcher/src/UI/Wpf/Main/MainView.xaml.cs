namespace Forms_Dispatcher.UI.Wpf.Main;

/// <summary>
/// The main window; MainPresenter binds it to MainViewModel.
/// </summary>
internal partial class MainView
{
    public MainView()
    {
        InitializeComponent();
    }
}
