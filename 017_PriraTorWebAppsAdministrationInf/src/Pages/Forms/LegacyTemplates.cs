using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms
{
    /// <summary>
    /// Implements the <see cref="ITemplates"/> interface and acts as an adapter for
    /// <see cref="DFAPage"/>.
    /// </summary>
    public class LegacyTemplates : ITemplates
    {
        /// <summary>
        /// Kept by reference, so Path returns the page's current TemplatePath; a null page fails
        /// only when Path is read.
        /// </summary>
        private readonly DFAPage _page;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="LegacyTemplates"/> class.
        /// </summary>
        public LegacyTemplates(DFAPage page)
        {
            _page = page;
        }

        /// <inheritdoc cref="ITemplates.Path"/>
        public string Path => _page.TemplatePath;
    }
}
