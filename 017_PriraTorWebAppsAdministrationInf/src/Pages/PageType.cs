namespace PriraTor.WebApps.Administration.Infrastructure.Pages
{
    /// <summary>
    /// Member order fixes the numeric values, so append new page types rather than inserting them.
    /// </summary>
    public enum PageType
    {
        BCG,
        FUA,
        RIA,
        CBG,
        MTF,
        DFA,
        QLA,
        DPD,
        DCA,
        WSA,
        // Delivery pages of the indexing app; they use no licence of their own (016's page enabling).
        IndexingDeliveryPage,
    }
}
