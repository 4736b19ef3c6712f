namespace PriraTor.WebApps.License.Cloud.Models
{
    internal class SyncLicenseRequestModel
    {
        public string? RefreshToken { get; set; }

        /// <summary>
        /// Holds either the NORVETRA_AZURE_HOSTNAME override or a DNS name, which may be
        /// domain-qualified.
        /// </summary>
        public string HostName { get; set; }

        /// <summary>
        /// Left null on manual syncs.
        /// </summary>
        public NorvetraLicenseStatisticsModel LicenseStatistics { get; set; }

    }
}
