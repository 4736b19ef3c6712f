namespace PriraTor.WebApps.Administration.Infrastructure.Models
{
    /// <summary>
    /// Values are numbered by position, so inserting or reordering members changes their underlying
    /// numbers.
    /// </summary>
    public enum NavMenuItemType
    {
        Groups,
        BCG,//batch class gen
        FUA,//file upload
        RIA,//report audit
        CBG,//clear batch gen
        MTF,//monitor folder
        DFA,//document forwarding
        QLA,//quality control
        DPD,//disk publish
        DCA,//DeleteCompletedBatches
        // The names the settings migrations (018) give the dashboard and classification entries.
        DataProcessingDashboard = DPD,
        CLASSIFICATION = DCA
    }
}
