using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms
{
    /// <summary>
    /// Implements the <see cref="IReview"/> interface and acts as an adapter for
    /// <see cref="DFAPage"/>.
    /// </summary>
    public class LegacyReview : IReview
    {
        /// <summary>
        /// Kept by reference, so Enabled reads the page's current ReviewEnabled each time; a null
        /// page fails only on that read.
        /// </summary>
        private readonly DFAPage _page;

        /// <summary>
        /// Initializes a new instance of the <see cref="LegacyReview"/> class.
        /// </summary>
        public LegacyReview(DFAPage page)
        {
            _page = page;
        }

        /// <inheritdoc cref="IReview.Enabled"/>
        public bool Enabled => _page.ReviewEnabled;
    }
}
