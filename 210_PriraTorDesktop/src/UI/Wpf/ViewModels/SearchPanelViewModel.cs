using System.Windows;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Models.Ocr;
using PriraTor.Desktop.UI.Wpf.Presenters;

namespace PriraTor.Desktop.UI.Wpf.ViewModels
{
}
