using PriraTor.Core.Documents.Serialisation;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.UI.Wpf.BatchManager;

namespace PriraTor.Desktop.UI.Wpf.MainViewer;

/// <summary>
/// The batch manager (the job buttons' routing batches, the batch properties command): the batches saved in the batch
/// repository are listed, the user may delete some, and the one chosen to open replaces the batch in the viewer.
/// </summary>
internal partial class MainPresenter
{
    /// <summary>The saved batch states read when the batch manager was last opened (GetRestorableBatches lists them).</summary>
    private List<PrimaryItemContextStorageModel> _stored_batches = new();

    /// <summary>The short name of how a saved batch was first made (scan, file, ...).</summary>
    private static string AsSource(BatchStorageModel batch) => BatchSourceToName(batch);

    /// <summary>
    /// Shows the batch manager; true when a saved batch was chosen and opened in the viewer. The batch shown before is
    /// closed first (the user may still cancel there, and nothing is opened then).
    /// </summary>
    public async Task<bool> ShowBatchManagerForm()
    {
        _stored_batches = BatchRepository.AvailableStates()
            .Select(LoadPrimaryItemContext)
            .Where(stored_batch => stored_batch?.BatchContext?.Batch != null)
            .ToList();

        var window_position = new WindowPositionFromSettings(_appContext.ConfigFile, ViewWin32Window.Handle, _logger);
        var presenter = new BatchManagerPresenter(GetRestorableBatches(), batch_guid => BatchRepository.Delete(batch_guid), window_position, _logger, ItemProgressFactory);
        if (presenter.ShowDialog() != true)
        {
            return false;
        }

        var chosen = _stored_batches.FirstOrDefault(stored_batch => stored_batch.BatchContext.Batch.Guid == presenter.BatchToOpen);
        if (chosen is null)
        {
            return false;
        }

        if (await CloseBatchAsync(CloseBatchOptions.AbortFurtherProcessing) == ReleaseChoices.Cancel)
        {
            return false;
        }

        await RestoreBatch(chosen);
        return true;
    }
}
