using System.Windows;
using System.Windows.Controls;

namespace PriraTor.Connectors.Leap.UI.WPF;

/// <summary>
/// Interaction logic for SearchWindow.xaml
/// </summary>
public partial class SearchWindow : Window
{
  /// <summary>
  /// Loads the XAML-defined layout.
  /// </summary>
  public SearchWindow()
  {
    InitializeComponent();
  }
}
