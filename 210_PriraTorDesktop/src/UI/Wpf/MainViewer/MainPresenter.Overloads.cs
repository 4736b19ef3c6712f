using PriraTor.Core.Common;
using PriraTor.IO;

namespace PriraTor.Desktop.UI.Wpf.MainViewer;

/// <summary>
/// The named forms the main viewer's command handlers (MainPresenter.CommandHandlers) call: the same methods under the names
/// another version gave their parameter. A nullable parameter keeps each signature apart from the method it hands
/// on to (plain positional calls still reach that method).
/// </summary>
internal partial class MainPresenter
{
    /// <summary>Undoes every change, so the pages go back to their original state (as Undo(all: true)).</summary>
    private Task<bool> Undo(bool? restore_original) => Undo(restore_original ?? false);

    /// <summary>Redoes every undone change (as Redo(all: true)).</summary>
    private Task<bool> Redo(bool? restore_original) => Redo(restore_original ?? false);

    /// <summary>Zooms to a ratio of the image's actual size (0.25 shows it at a quarter).</summary>
    private Task<bool> ZoomToPercentage(double? actual_size_ratio) => ZoomToPercentage(actual_size_ratio ?? 1);

    public void ShowImportExportForm(bool? isExportForm) => ShowImportExportForm(isExportForm ?? false);

    /// <summary>
    /// The form a connector's user guide is launched in: its documentation path as text, a web address or a file
    /// path (a relative path is taken from the documentation folder); an empty path gives the missing-guide warning.
    /// </summary>
    private void LaunchUserGuide(string guide_path)
    {
        var path = guide_path ?? string.Empty;
        if (!Uri.TryCreate(path, UriKind.Absolute, out var guide_uri))
        {
            guide_uri = new Uri(PathUtil.Combine(ApplicationInstance.ApplicationFolders.DocumentationFolder, path));
        }

        LaunchUserGuide(guide_uri);
    }
}
