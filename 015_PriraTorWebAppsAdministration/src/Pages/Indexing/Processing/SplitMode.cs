namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    /// <summary>
    /// The split mode decides how one input document is divided into several.
    /// </summary>
    public enum SplitMode { 
        FixedPageCount,
        Barcode,
        SeparatorPage,
        // Split where the rows of a grid field say (the admin API's (016) fourth mode).
        GridList
    }

}
