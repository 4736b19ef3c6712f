/*
 * Upload limits; a null Length or Count means that limit is not set.
 */
namespace PriraTor.WebApps.Web.Models.Apps.Uploads
{
    public class UploadRestrictionsModel
    {
        public long? Length { get; set; }

        public string Type { get; set; }

        public int? Count { get; set; }
    }
}
