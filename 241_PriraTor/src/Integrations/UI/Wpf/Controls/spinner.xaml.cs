using System.Windows.Controls;

namespace PriraTor.Integrations.UI.Wpf.Controls;

/// <summary>
/// Interaction logic for Spinner.xaml
/// </summary>
public partial class Spinner: UserControl {
  /// <summary>
  /// The spinner's visuals and any animation are defined entirely in its XAML.
  /// </summary>
  public Spinner() {
    InitializeComponent();
  }
}
