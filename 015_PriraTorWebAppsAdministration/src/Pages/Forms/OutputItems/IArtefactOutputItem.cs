/*
 * Describes an output item for a form's artefacts: either all of them under one name, with
 * optional metadata, or each configured artefact.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Pages.Forms.OutputItems;

public interface IArtefactOutputItem : IOutputItem
{
    string Name { get; }
    
    bool AllArtefacts { get; }
    string AllArtefactsName { get; }
    bool AllArtefactsMetadata { get; }

    IEnumerable<ArtefactOutputItemConfiguration> Artefacts { get; }
}
