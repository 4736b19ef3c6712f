/*
 * Page holding a link address and its user and owner permissions.
 */
using PriraTor.WebApps.Administration.API.Models.Pages;

namespace PriraTor.WebApps.Administration.API.Models.Apps.QuickLinks;

public class QuickLinkPage : PageBase
{
    public string? Address { get; set; }
    public Permissions Permissions { get; set; } = new();
}
