// Written for the build: a custom action's metadata capture step as the list and detail handlers send it to the
// front end (the step's fields translated for the browser).
using System.Collections.Generic;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing.FrontEnds;

public sealed class MetadataCaptureFrontendModel : CustomActionFrontendModel
{
    public List<ItemMetaDataField> Fields { get; set; } = new();
}
