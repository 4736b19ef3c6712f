/*
 * Adapts the model ArtefactOutputItem to IArtefactOutputItem by copying its artefact settings
 * once, in the constructor.
 */
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.OutputItems
{
    public class ArtefactItem : IArtefactOutputItem
    {
        public string Name { get; }
        public bool AllArtefacts { get; set; }
        public string AllArtefactsName { get; set; }
        public bool AllArtefactsMetadata { get; set; }
        public IEnumerable<ArtefactOutputItemConfiguration> Artefacts { get; set; }

        public ArtefactItem(
            Models.Pages.Forms.OutputItems.ArtefactOutputItem artefact)
        {
            // The flags and name are copied by value, so later changes on the model do not reach
            // this item, while Artefacts shares the model's sequence reference.
            this.Artefacts = artefact.Artefacts;
            this.AllArtefacts = artefact.AllArtefacts;
            this.AllArtefactsName = artefact.AllArtefactsName;
            this.AllArtefactsMetadata = artefact.AllArtefactsMetadata;
        }
    }
}
