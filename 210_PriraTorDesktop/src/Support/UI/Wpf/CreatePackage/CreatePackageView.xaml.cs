using System.Windows;


namespace PriraTor.Desktop.Support.UI.Wpf.CreatePackage
{
    /// <summary>
    /// Interaction logic for CreatePackageView.xaml
    /// </summary>
    partial class CreatePackageView : Window
    {
        /// <summary>
        /// Code-behind only; behaviour lives in the presenter.
        /// </summary>
        public CreatePackageView()
        {
            InitializeComponent();
        }
    }
}
