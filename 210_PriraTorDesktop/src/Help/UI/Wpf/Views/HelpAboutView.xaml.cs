/*
 * Code-behind for the About window; it only loads the XAML content.
 */
using System.Windows;
using System.Windows.Controls;


namespace PriraTor.Desktop.Help.UI.Wpf.Views;

internal partial class HelpAboutView : Window
{
    public HelpAboutView() : base()
    {
        InitializeComponent();
    }
}
