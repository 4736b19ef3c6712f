/*
 * Two flags: whether managers, and whether users, are allowed.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing;

public class ActionPermissions
{
    public bool AllowManagers { get; set; }
    public bool AllowUsers { get; set; }
}
