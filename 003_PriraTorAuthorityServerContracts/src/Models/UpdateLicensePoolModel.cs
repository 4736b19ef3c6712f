/*
 * Carries the editable fields of a license pool: name, notes, license file ID and count.
 */
namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class UpdateLicensePoolModel
    {
        public string Name { get; set; }
        public string Notes { get; set; }
        public int LicenseFileId { get; set; }
        public int LicenseCount { get; set; }
    }
}
