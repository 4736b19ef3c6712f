/*
 * Viewed page access: read it, select by index, map to batch index.
 */
namespace PriraTor.Kfis.ViewManagers
{
    public interface IActiveDocumentViewManager
    {
        int ViewedPageIndex { get; }
        void SelectPageByIndex(int page_index);
        int LookupBatchPageIndex(int page_index);
    }
}
