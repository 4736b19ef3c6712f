/*
 * Code-behind for the registration point summary window; its only work is loading the layout
 * defined in XAML.
 */
using PriraTor.UI.Wpf;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace PriraTor.Desktop.Kfis.UI.Wpf.RegoPointResultSummary
{
    internal partial class RegoPointResultSummaryView : Window
    {
        public RegoPointResultSummaryView()
        {
            InitializeComponent();
        }
    }
}
