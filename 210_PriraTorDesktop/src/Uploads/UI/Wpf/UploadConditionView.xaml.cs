/*
 * WPF window code-behind that only loads the window's XAML layout.
 */
using System.Windows;

namespace PriraTor.Desktop.Uploads.UI.Wpf;

internal partial class UploadConditionView : Window
{
    public UploadConditionView()
    {
        InitializeComponent();
    }
}
