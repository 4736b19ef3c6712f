namespace PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;

/// <summary>
/// The indexing page's operations under the name the pre-processing requests use; the same URIs as
/// IndexingOperations.Page. Pair these with IndexingResource.ForPage.
/// </summary>
public static class IndexingPageOperations
{
    public const string Manage = IndexingOperations.Page.Manage;
}
