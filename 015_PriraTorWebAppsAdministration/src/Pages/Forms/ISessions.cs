namespace PriraTor.WebApps.Administration.Pages.Forms
{
    /// <summary>
    /// Retention and saving options for form sessions.
    /// </summary>
    public interface ISessions
    {
        /// <summary>
        /// Session and submission retention are counted separately in days.
        /// </summary>
        int RetentionDays { get; }
        int SubmissionRetentionDays { get; }
        bool EnableSaving { get; }
        
        bool PersistSaveTokenInBrowserStorage { get; }
        IContact Contact { get; }
    }
}
