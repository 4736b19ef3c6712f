/*
 * Code-behind for the location format editor window; its constructor only loads the XAML.
 */
using System.Windows;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.LocationFormatEditor;

public partial class LocationFormatEditorView : Window
{
    public LocationFormatEditorView()
    {
        InitializeComponent();
    }
}
