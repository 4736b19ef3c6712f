/*
 * Carries a new license pool's name, notes, source license file ID and license count.
 */
namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class AddLicensePoolModel
    {
        public string Name { get; set; }

        public string Notes { get; set; }
        
        public int LicenseFileId { get; set; }

        public int LicenseCount { get; set; }
    }
}
