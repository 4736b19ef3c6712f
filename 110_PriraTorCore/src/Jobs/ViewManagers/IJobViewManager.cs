/*
 * View contract for the job screen: it exposes the viewed page, the current batch and its
 * IBatchManager, and it is told about batch changes, batch disposal and target errors.
 */
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Serialisers;
using System.Threading.Tasks;

namespace PriraTor.Core.Jobs.ViewManagers
{
    public interface IJobViewManager
    {
        int ViewedPageIndex { get; }

        Batch DocumentBatch { get; }

        IBatchManager BatchManager { get; }

        Task BatchChanged(Batch batch);

        Task<bool> BatchDisposedAsync();

        void DetermineTargetError(string error_message);

        void SetMainWindowTitleSuffix(string suffix);
    }
}
