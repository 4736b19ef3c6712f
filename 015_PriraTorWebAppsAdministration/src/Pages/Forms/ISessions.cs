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
        // The form cleaner jobs' (089) names: approved forms are the submissions, saved forms the sessions.
        int ApprovedFormRetentionDays { get; }
        int SavedFormRetentionDays { get; }
        bool EnableSaving { get; }
        
        bool PersistSaveTokenInBrowserStorage { get; }
        IContact Contact { get; }
    }
}
