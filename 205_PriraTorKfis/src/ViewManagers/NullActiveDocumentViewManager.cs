/*
 * Do-nothing view manager with one shared instance: no page is viewed, selecting a page has no
 * effect, and every lookup returns -1.
 */
namespace PriraTor.Kfis.ViewManagers;

public class NullActiveDocumentViewManager : IActiveDocumentViewManager
{
    private NullActiveDocumentViewManager()
    {
    }

    public static NullActiveDocumentViewManager Instance { get; } = new();

    public int ViewedPageIndex => -1;

    public void SelectPageByIndex(int page_index)
    {

    }

    public int LookupBatchPageIndex(int page_index)
    {
        return -1;
    }
}
