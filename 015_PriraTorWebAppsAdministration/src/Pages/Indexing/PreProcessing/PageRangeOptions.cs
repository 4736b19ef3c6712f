namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing
{
    /// <summary>
    /// Range means only part of the pages is processed; AllPages takes every page.
    /// </summary>
    public enum PageRangeOptions
    {
        AllPages,
        Range,
        // The barcode stage's (056) name for the pages the stage's page list selects.
        CustomPages = Range,
        // The Azure Forms Recognizer stage's (056) name for the same.
        Custom = Range
    }
}
