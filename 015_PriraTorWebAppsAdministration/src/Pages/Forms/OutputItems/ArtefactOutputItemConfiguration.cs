/*
 * Configuration for an output item that refers to an artefact by id and name, with a metadata
 * flag.
 */
namespace PriraTor.WebApps.Administration.Pages.Forms.OutputItems
{
    public class ArtefactOutputItemConfiguration
    {
        public string ArtefactId { get; set; }
        public string ArtefactName { get; set; }
        public bool ArtefactMetadata { get; set; }
    }
}
