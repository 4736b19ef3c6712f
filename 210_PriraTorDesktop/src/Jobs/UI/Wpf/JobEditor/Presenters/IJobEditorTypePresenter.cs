/*
 * Contract supplying a placeholder replacer and an owner window handle.
 */
using System.Windows.Forms;
using PriraTor.Placeholders;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Presenters
{
    internal interface IJobEditorTypePresenter
    {
        PlaceholderReplacer MakePlaceholderReplacer();

        IWin32Window GetWindowHandle();
   }
}
