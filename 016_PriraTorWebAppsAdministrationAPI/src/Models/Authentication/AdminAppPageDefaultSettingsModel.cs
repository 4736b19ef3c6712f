/*
 * Wraps the forms app page default settings in one object for the administration API.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.AppPageDefaults;

namespace PriraTor.WebApps.Administration.API.Models.Authentication;

public class AdminAppPageDefaultSettingsModel
{
    public FormsAppPageDefault FormsAppPageDefault { get; set; }
}
