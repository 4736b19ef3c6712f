using System.IO.Compression;
using Window = System.Windows.Window;

namespace PriraTor.Desktop.UI.Wpf.Resources
{
}
