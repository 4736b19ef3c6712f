/*
 * Indexing output record pairing a QueueLookup target with a CreateQueue flag and a list of items;
 * every member is publicly settable and starts at its default.
 */
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Pages.Forms.Output;
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.Output
{
    public class LegacyIndexingOutput : IIndexingOutput
    {
        public Guid Id { get; set; }
        public bool Enabled { get; set; }
        public QueueLookup Target { get; set; }
        public bool CreateQueue { get; set; }
        public IEnumerable<IOutputItem> Items { get; set; }
    }
}
