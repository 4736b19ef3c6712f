/*
 * Integration-server output record that takes UploadFunctionSettings at construction, while the
 * id, enabled flag and items are set afterwards.
 */
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Pages.Forms.Output;
using PriraTor.WebApps.Administration.Integrations;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.Output
{
    public class LegacyIntegrationServerOutput : IIntegrationServerOutput
    {
        /// <summary>
        /// The settings are stored as given, with no null check, and the public setter can replace
        /// them later.
        /// </summary>
        public LegacyIntegrationServerOutput(UploadFunctionSettings settings)
        {
            Settings = settings;
        }

        public Guid Id { get; set; }
        public bool Enabled { get; set; }
        public UploadFunctionSettings Settings { get; set; }
        public IEnumerable<IOutputItem> Items { get; set; }
    }
}
