/*
 * Code-behind only loads the window's XAML through InitializeComponent.
 */
using System.Windows;

namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiIndexFileConditionEditor;

internal partial class KfiIndexFileConditionView : Window
{
    public KfiIndexFileConditionView()
    {
        InitializeComponent();
    }
}
