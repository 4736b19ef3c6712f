namespace PriraTor.AuthorityServer.Contracts.Models
{
    /// <summary>
    /// Tells client apps where to reach the licence server and where its data lives.
    /// </summary>
    public class LicenseServerInfo
    {
        /// <summary>
        /// Used by apps when getting license info
        /// </summary>
        public string ServerName { get; set; }

        /// <summary>
        /// Folder with license file
        /// </summary>
        public string ServerDataPath { get; set; }

        /// <summary>
        /// Folder with license pool file
        /// </summary>
        public string PoolDataPath { get; set; }

        /// <summary>
        /// Log file info
        /// </summary>
        public string LogFile { get; set; }

        /// <summary>
        /// License Server
        /// </summary>
        public int? LicenseServerPort { get; set; }

        /// <summary>
        /// For users connecting over HTTPS
        /// with far more security than LicenseServerPort
        /// version 4.12 and above
        /// </summary>
        public string WebServerScheme { get; set; }

        /// <summary>
        /// For users connecting over HTTPS
        /// with far more security than LicenseServerPort
        /// version 4.12 and above
        /// Used by apps when getting license info
        /// </summary>
        public int? WebServerPort { get; set; }
    }
}
