/*
 * Code-behind for the module editor window; its constructor only loads the XAML.
 */
using System.Windows;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.LinkModulesEditor;

public partial class LinkModulesEditorView : Window
{
    public LinkModulesEditorView()
    {
        InitializeComponent();
    }
}
