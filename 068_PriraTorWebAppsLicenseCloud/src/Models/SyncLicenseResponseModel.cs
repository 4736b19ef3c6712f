/*
 * Body returned by the licence sync. Success, Message and State tell whether it worked, and a
 * non-empty LicensePayload brings a licence together with the refresh token and ids to store.
 */
namespace PriraTor.WebApps.License.Cloud.Models
{
    internal class SyncLicenseResponseModel
    {
        public int LicenseId { get; set; }
        public Guid? CmsLicenseId { get; set; }
        public DateTimeOffset? Expiry { get; set; }

        public string LicensePayload { get; set; }
        
        public string RefreshToken { get; set; }

        public bool Success { get; set; }

        public string Message { get; set; }

        public int? State { get; set; }
    }
}
