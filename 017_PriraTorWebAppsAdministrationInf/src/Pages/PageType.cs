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
        WSA
    }
}
