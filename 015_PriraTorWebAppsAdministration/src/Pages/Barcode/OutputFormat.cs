namespace PriraTor.WebApps.Administration.Pages.Barcode
{
    /// <summary>
    /// How the coversheet is delivered.
    /// </summary>
    public enum OutputFormat
    {
        WebPage, Pdf,
        // The coversheet print action's (089) names.
        html = WebPage,
        pdf = Pdf
    }
}
