/*
 * Mutable Azure Blob Storage output record holding an id, enabled flag, path, container, external
 * connection id and the items to write.
 */
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Pages.Forms.Output;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.Output
{
    public class LegacyAzureBlobStorageOutput : IAzureBlobStorageOutput
    {
        public Guid Id { get; set; }
        public bool Enabled { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// Nothing assigns members on construction, so Items is null and ExternalConnectionId is
        /// Guid.Empty until set.
        /// </summary>
        public IEnumerable<IOutputItem> Items { get; set; }
        public Guid ExternalConnectionId { get; set; }
        public string Container { get; set; }
    }
}
