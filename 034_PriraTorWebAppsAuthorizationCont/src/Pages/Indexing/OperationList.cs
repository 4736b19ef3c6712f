namespace PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;

/// <summary>
/// The indexing page's view operation under the name the web app's move and process-completed handlers (089) use;
/// the same URI as IndexingOperations.Page.View. Pair it with IndexingResource.ForPage.
/// </summary>
public static class OperationList
{
    public const string IndexingPageView = IndexingOperations.Page.View;
}
