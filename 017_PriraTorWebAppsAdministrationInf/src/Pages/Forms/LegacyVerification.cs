using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms
{
    /// <summary>
    /// Implements the <see cref="IVerification"/> interface and acts as an adapter for
    /// <see cref="DFAPage"/>.
    /// </summary>
    public class LegacyVerification : IVerification
    {
        /// <summary>
        /// Kept by reference, so Enabled reads the page's current VerificationEnabled each time; a
        /// null page fails only on that read.
        /// </summary>
        private readonly DFAPage _page;

        /// <summary>
        /// Initializes a new instance of the <see cref="LegacyVerification"/> class.
        /// </summary>
        public LegacyVerification(DFAPage page)
        {
            _page = page;
        }

        /// <inheritdoc cref="IVerification.Enabled"/>
        public bool Enabled => _page.VerificationEnabled;
    }
}
