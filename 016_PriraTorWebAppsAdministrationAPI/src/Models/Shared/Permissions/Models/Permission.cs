// Written for the build: the permission entry of the page editing models (Users/Owners lists) that
// the page profiles and admin-permission handlers build and read; not shipped. Members are those used.
namespace PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;

/// <summary>
/// A grant (or denial) of a page permission to one principal.
/// </summary>
public class Permission
{
    public bool Grant { get; set; }

    public AuthorizationEntryModel Principal { get; set; }
}
