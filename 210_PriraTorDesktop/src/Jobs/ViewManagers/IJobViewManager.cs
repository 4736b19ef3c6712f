/*
 * Job view contract: the viewed page index, the current batch and its repository, async batch
 * change and disposal calls, and error and window title reporting.
 */
using System.Threading.Tasks;
using PriraTor.Core.Documents;

namespace PriraTor.Desktop.Jobs.ViewManagers
{
    public interface IJobViewManager
    {
        int ViewedPageIndex { get; }

        Batch DocumentBatch { get; }

        IBatchRepository BatchRepository { get; }

        Task BatchChanged(Batch batch);

        void FocusOnMainImageIfDocumentLoadedWithoutKfi();

        Task<bool> BatchDisposedAsync();

        void DetermineTargetError(string error_message);
        void SetMainWindowTitleSuffix(string suffix);
    }

    /// <summary>
    /// Names the barcode that RequestMissingBarcodeText asks for.
    /// </summary>
    public enum JobBarcodeTypes
    {
        BatchHeaderBarcode,
        DocumentBarcode1,
        DocumentBarcode2
    }
}
