/*
 * Plain data holder for license display: the license, its status, the host name and optional error
 * or status text.
 */
using PriraTor.WebApps.License;
using PriraTor.WebApps.Licensing;

namespace PriraTor.WebApps.Web.ViewComponents.Shared;

public class LicenseDataModel
{
    public Licensing.License? License { get; set; }
    public string? Error { get; set; }
    public string? StatusMessage { get; set; }
    public string? HostName { get; set; }
    public ILicenseStatus? Status { get; set; }
}
