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

        // Long names 071 ModuleService switches on; each case sets the short name of the page
        // (BarcodeCoversheetGenerator gives "BCGPage" and so on), so they alias the short ones.
        BarcodeCoversheetGenerator = BCG,
        FileUploadAssistant = FUA,
        RemoteIndexingAssistant = RIA,
        CustomBarcodeGenerator = CBG,
        MonitorTheseFolders = MTF,
        DigitalFormsAssistant = DFA,
        QuickLinkAssistant = QLA,
        DataPanelDashboard = DPD,
        DocumentClassificationAssistant = DCA,
        // The name the administration dashboard (016) gives the forms pages.
        FormCapture = DFA
    }
}
