/*
 * Settings for the integration services host. DeepClone copies scalar values and replaces the Meta
 * and IdentityManagementAuthentication objects, so the clone owns its own nested settings.
 */
namespace PriraTor.Configuration.Models
{
    public class IntegrationServices
    {
        public IntegrationServices DeepClone()
        {
            // After MemberwiseClone, SslCertificateFile, SslCertificatePassword and AdminPassword
            // still refer to the same objects as the original, since only two members are
            // reassigned below.
            var result = (IntegrationServices)MemberwiseClone();
            result.Meta = Meta.DeepClone();
            result.IdentityManagementAuthentication = IdentityManagementAuthentication.DeepClone();
            return result;
        }

        public bool Enabled { get; set; }
        public PrimaryMetaSettings Meta { get; set; } = new PrimaryMetaSettings();
        public string BaseAddress { get; set; } = "http://localhost:32390/";
        public string PathBase { get; set; } = string.Empty;
        public int DaysToKeepCompletedUploadTasks { get; set; } = 7;
        public int DaysToKeepDeletedUploadTasks { get; set; } = 7;
        public PathSetting SslCertificateFile { get; set; } = PathSetting.Empty;
        public SecretSetting SslCertificatePassword { get; set; } = SecretSetting.Empty;
        public int UploadWorkerThreadCount { get; set; } = 4;
        public SecretSetting AdminPassword { get; set; } = new SecretSetting("password");
        public string ServiceApiKey { get; set; } = string.Empty;
        /// <summary>
        /// The private setter limits replacement of this object to this class, as DeepClone does.
        /// </summary>
        public IdentityManagementAuthentication IdentityManagementAuthentication { get; private set; } = new IdentityManagementAuthentication();
    }
}
