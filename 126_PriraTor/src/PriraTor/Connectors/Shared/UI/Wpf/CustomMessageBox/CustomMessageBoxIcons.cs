using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Windows.Controls;

namespace PriraTor.Connectors.Shared.UI.Wpf.CustomMessageBox;

using PriraTor.Connectors.Sdk.UI;
using Microsoft.Xaml.Behaviors;

/// <summary>
/// Type of custom message box
/// </summary>
internal enum CustomMessageBoxIcons : int {
  /// <summary>
  /// This mirrors the Sdk.UI CustomMessageBoxIcons with shorter names; casting between the two
  /// keeps its meaning only while the numbers stay equal.
  /// </summary>
  Default = -1,
  Critical = 0x00000010,  // MB_ICONERROR
  Question = 0x00000020,  // MB_ICONQUESTION
  Exclamation = 0x00000030,  // MB_ICONWARNING
  Information = 0x00000040  // MB_ICONINFORMATION
}
