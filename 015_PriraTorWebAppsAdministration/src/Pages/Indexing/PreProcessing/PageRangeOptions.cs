namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing
{
    /// <summary>
    /// Range means only part of the pages is processed; AllPages takes every page.
    /// </summary>
    public enum PageRangeOptions
    {
        AllPages,
        Range
    }
}
