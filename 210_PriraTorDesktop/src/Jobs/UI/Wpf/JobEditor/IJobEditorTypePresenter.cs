/*
 * A contract giving job type editors a placeholder replacer and an owner window handle.
 */
using PriraTor.Placeholders;
using System.Windows.Forms;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor
{
  internal interface IJobEditorTypePresenter
  {
    PlaceholderReplacer MakePlaceholderReplacer();

    IWin32Window GetWindowHandle();
  }
}
