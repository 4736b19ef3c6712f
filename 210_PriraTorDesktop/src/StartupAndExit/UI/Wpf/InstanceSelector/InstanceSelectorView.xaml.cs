/*
 * Code-behind for the instance selector window; it only loads the XAML content, and the presenter
 * drives all behaviour.
 */
using System.Windows;

namespace PriraTor.Desktop.StartupAndExit.UI.Wpf.InstanceSelector
{
    /// <summary>
    /// Interaction logic for InstanceSelectorView.xaml
    /// </summary>
    internal partial class InstanceSelectorView : Window
    {
        public InstanceSelectorView()
        {
            InitializeComponent();
        }
    }
}
