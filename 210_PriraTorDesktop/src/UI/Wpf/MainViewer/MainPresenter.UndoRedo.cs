using PriraTor.Core.Documents;

namespace PriraTor.Desktop.UI.Wpf.MainViewer;

internal partial class MainPresenter
{
    /// <summary>Undoes the last change only (the edit menu's Undo).</summary>
    private Task<bool> Undo() => Undo(false);

    /// <summary>Redoes the last undone change only (the edit menu's Redo).</summary>
    private Task<bool> Redo() => Redo(false);

    /// <summary>
    /// The batch shown (or its pages) changed: the viewer shows it again, and the undo and redo commands follow its
    /// history.
    /// </summary>
    private async Task BatchChanged(Batch batch)
    {
        await DisplayBatch(batch);
        ViewModel.CanUndo = batch.CanUndo;
        ViewModel.CanRedo = batch.CanRedo;
    }
}
