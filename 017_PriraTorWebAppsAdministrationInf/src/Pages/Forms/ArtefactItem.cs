/*
 * Builds an artefact output item from a source ArtefactOutputItem, copying its attachment settings
 * and renaming known artefact identifiers through a fixed lookup table.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Pages.Forms.Output;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms
{
    public class ArtefactItem : IArtefactOutputItem
    {
        public ArtefactItem(ArtefactOutputItem artefact)
        {
            // The lookup is lazy and reruns on each enumeration: "PriraTor.ArtefactGenerator.Pdf"
            // becomes "PriraTor.WebApps.Forms.Generator.PDF", while any unlisted name passes
            // through unchanged.
            Artefacts = artefact.Artefacts.Select(a => _mappings.TryGetValue(a, out string mappedArtefact) ? mappedArtefact : a);
            Attachments = artefact.Attachments;
            AttachmentMetadata = artefact.AttachmentMetadata.Value;
            AttachmentName = artefact.AttachmentName;
            SubjectName = artefact.SubjectName;
        }

        private readonly Dictionary<string, string> _mappings = new()
        {
            { "PriraTor.ArtefactGenerator.Pdf", "PriraTor.WebApps.Forms.Generator.PDF" }
        };
        public string Name { get; }
        public IEnumerable<string> Artefacts { get; set; }

        public bool Attachments { get; set; }
        public string AttachmentName { get; set; }
        public string SubjectName { get; set; }
        public bool AttachmentMetadata { get; set; }
    }
}
