/*
 * Describes a dialog that remembers its position, size and state, is shown modally against an
 * owner handle, and runs load and close callbacks.
 */
using System.Windows;
using System.Windows.Forms;

namespace PriraTor.Connectors.Sdk.UI;

internal interface IDialog {

  Rect WindowRect { get; set; }
  
  WindowState WindowState { get; set; }
  
  WindowStartupLocation StartupLocation { get; set; }

  bool AllowResize { get; }

  object ShowDialog(nint owner_handle);
  
  IWin32Window AsWin32Window();

  System.Action LoadCallback { get; set; }

  System.Action CloseCallback { get; set; }
}
