using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Frontends;

/// <summary>
/// A custom-action dialog that captures metadata through its fields before the action runs.
/// </summary>
public class CaptureFrontend : CustomActionFrontend
{
    public Field[] Fields { get; set; } = Array.Empty<Field>();
}
