/*
 * Upload page access lists for users and owners, both empty by default.
 */
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Uploads;

public class Permissions
{
    public Permission[] Users { get; set; } = [];
    public Permission[] Owners { get; set; } = [];
}
