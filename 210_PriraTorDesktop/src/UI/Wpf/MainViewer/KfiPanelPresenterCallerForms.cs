using PriraTor.Core.Kfis.Contexts;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;

namespace PriraTor.Desktop.UI.Wpf.MainViewer;

/// <summary>
/// The form the viewer attaches the KFI panel in when processing starts a KFI: with no change of KFI allowed there is
/// no list of KFIs to change to.
/// </summary>
internal static class KfiPanelPresenterCallerForms
{
    public static void AttachContexts(this KfiPanelPresenter presenter, Job job, KfiContext kfi_context, bool allow_change_of_kfi)
        => presenter.AttachContexts(job, kfi_context, allow_change_of_kfi, Array.Empty<string>());
}
