using System.Runtime.CompilerServices;
using PriraTor.Core.Configuration;
using PriraTor.Core.Requests;

namespace PriraTor.Desktop.UI.Wpf
{
}
