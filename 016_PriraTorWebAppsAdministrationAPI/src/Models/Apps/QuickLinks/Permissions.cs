/*
 * Quick link access lists: permission entries for users and for owners, both empty by default.
 */
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
namespace PriraTor.WebApps.Administration.API.Models.Apps.QuickLinks;

public class Permissions
{
    public Permission[] Users { get; set; } = [];
    public Permission[] Owners { get; set; } = [];
}
