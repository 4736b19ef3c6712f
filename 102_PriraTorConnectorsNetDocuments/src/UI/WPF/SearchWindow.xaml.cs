/*
 * Code-behind for the search window; its constructor only loads the window's markup-defined
 * content.
 */
using System.Windows;
using System.Windows.Controls;

namespace PriraTor.Connectors.NetDocuments.UI.WPF
{
    public partial class SearchWindow
    {
        public SearchWindow()
        {
            InitializeComponent();
        }
    }
}
