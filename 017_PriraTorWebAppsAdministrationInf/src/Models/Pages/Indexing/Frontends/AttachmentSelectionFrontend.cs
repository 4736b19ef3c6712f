/*
 * Frontend subtype adding one flag, SelectAllDefault, which is false unless set.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Frontends;

public class AttachmentSelectionFrontend : CustomActionFrontend
{
    public bool SelectAllDefault { get; set; }
}
