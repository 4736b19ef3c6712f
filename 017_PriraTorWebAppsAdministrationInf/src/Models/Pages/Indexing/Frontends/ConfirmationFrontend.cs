/*
 * Frontend subtype holding a confirmation's title, icon, message and variant, plus an optional
 * acceptance requirement with its message and AcceptMatch string, all null unless set.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Frontends;

public class ConfirmationFrontend : CustomActionFrontend
{
    public string Title { get; set; }
    public string Icon { get; set; }
    public bool RequireAcceptance { get; set; }
    public string AcceptanceMessage { get; set; }
    public string AcceptMatch { get; set; }
    public string Message { get; set; }
    public string Variant { get; set; }
}
