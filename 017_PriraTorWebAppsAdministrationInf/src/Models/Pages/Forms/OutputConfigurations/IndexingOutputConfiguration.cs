/*
 * Output settings that target an indexing queue through a QueueLookup, with a CreateQueue flag and
 * the items to output; Items starts as an empty array.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations
{
    public class IndexingOutputConfiguration : OutputConfiguration
    {
        public const string Name = "PriraTor.OutputConfiguration.Indexing";

        public override string TypeId => IndexingOutputConfiguration.Name;

        public QueueLookup Target { get; set; }
        public bool CreateQueue { get; set; }

        public OutputItem[] Items { get; set; } = new OutputItem[] { };
    }
}
