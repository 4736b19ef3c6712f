/*
 * Outcome of a cloud license sync: a success flag and optional error text.
 */
namespace PriraTor.WebApps.Administration.API.Models.License
{
    public class SyncCloudLicenseResponse
    {
        public bool Success { get; set; }

        public string? Error { get; set; }
    }
}
