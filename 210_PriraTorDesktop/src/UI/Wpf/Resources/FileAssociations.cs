using System.IO.Compression;
using System.Windows;
using Window = System.Windows.Window;

namespace PriraTor.Desktop.UI.Wpf.Resources
{
}
