/*
 * Code-behind for a spinner control. Its constructor only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PriraTor.Connectors.IxlevanAuthority.UI.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for Spinner.xaml
    /// </summary>
    public partial class Spinner : UserControl
    {
        public Spinner()
        {
            InitializeComponent();
        }
    }
}
