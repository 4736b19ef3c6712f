using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms
{
    /// <summary>
    /// Implements the <see cref="ISessions"/> interface and acts as an adapter for
    /// <see cref="DFAPage"/>.
    /// </summary>
    public class LegacySessions : ISessions
    {
        /// <summary>
        /// Every property except Contact reads through to this page on each access, so later page
        /// changes are visible.
        /// </summary>
        private readonly DFAPage _page;

        /// <summary>
        /// Initializes a new instance of the <see cref="LegacySessions"/> class. 
        /// </summary>
        public LegacySessions(DFAPage page)
        {
            _page = page;
            
            // Built once here, so Contact returns the same instance on every read, made from the
            // page given to this constructor.
            Contact = new LegacyContact(page);
        }

        /// <inheritdoc cref="ISessions.ApprovedFormRetentionDays"/>
        public int ApprovedFormRetentionDays => _page.ApprovedFormRetentionDays;
        
        /// <inheritdoc cref="ISessions.SavedFormRetentionDays"/>
        public int SavedFormRetentionDays => _page.SavedFormRetentionDays;

        /// <summary>
        /// ISessions' names for the two retentions: sessions are the saved forms, submissions the
        /// approved ones.
        /// </summary>
        public int RetentionDays => SavedFormRetentionDays;

        public int SubmissionRetentionDays => ApprovedFormRetentionDays;
        
        /// <inheritdoc cref="ISessions.EnableSaving"/>
        public bool EnableSaving => _page.EnableSaving;
        
        /// <inheritdoc cref="ISessions.PersistSaveTokenInBrowserStorage"/>
        public bool PersistSaveTokenInBrowserStorage => _page.PersistSaveTokenInBrowserStorage;

        /// <inheritdoc cref="ISessions.Contact"/>
        public IContact Contact { get; }
    }
}
