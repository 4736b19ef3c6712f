using System.Windows;
using System.Windows.Controls;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow;

/// <summary>
/// Interaction logic for BreadCrumbs.xaml
/// </summary>
public partial class BreadCrumbs: UserControl {
  /// <summary>
  /// Breadcrumb layout and bindings are defined entirely in its XAML.
  /// </summary>
  public BreadCrumbs() {
    InitializeComponent();
  }
}
