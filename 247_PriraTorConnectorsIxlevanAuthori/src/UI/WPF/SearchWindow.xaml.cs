using System.Windows;

namespace PriraTor.Connectors.IxlevanAuthority.UI.WPF
{
    /// <summary>
    /// Written for the build: the search dialog's window; SearchWindowPresenter sets its DataContext when it attaches it.
    /// </summary>
    public partial class SearchWindow : Window
    {
        public SearchWindow()
        {
            InitializeComponent();
        }
    }
}
