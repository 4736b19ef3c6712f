using System.Windows;

namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
    /// <summary>
    /// Interaction logic for AppView.xaml
    /// </summary>
    internal partial class AppView : Window
    {
        public AppView()
        {
            // Builds the tree from AppView.xaml, which creates the ContentPresenter field, so it
            // must run before that field is used.
            InitializeComponent();
        }
    }
}
