/*
 * Code-behind for the config overview window; it only loads the layout defined in XAML.
 */
using System.Windows;

using PriraTor.Desktop.Testing;

namespace PriraTor.Desktop.Settings.UI.ConfigManager
{
  internal partial class ConfigManagerView : Window
  {
    public ConfigManagerView()
    {
      InitializeComponent();
    }
  }
}
