using System.Windows;

namespace PriraTor.Desktop.UI.Wpf.BatchManager
{
    /// <summary>
    /// Interaction logic for BatchManagerView.xaml
    /// </summary>
    internal partial class BatchManagerView : Window
    {
        /// <summary>
        /// Code-behind only loads the XAML; BatchManagerPresenter drives this window.
        /// </summary>
        public BatchManagerView()
        {
            InitializeComponent();
        }
    }
}
