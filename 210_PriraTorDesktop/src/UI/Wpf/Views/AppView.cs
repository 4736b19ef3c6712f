/*
 * Code-behind for the application window; its constructor only loads the component tree defined in
 * the XAML markup.
 */
using System.Windows.Controls;
using System.Windows;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.UI.Wpf.Controls;
using PriraTor.UI.Wpf.Framework;
using PriraTor.UI.Wpf.Themes;
using PriraTor.Windows.Wpf;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.Wpf.Views
{
    /// <summary>
    /// Interaction logic for AppView.xaml
    /// </summary>
    internal partial class AppView : Window
    {
        public AppView()
        {
            InitializeComponent();
        }
    }
}
