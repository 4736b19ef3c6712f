/*
 * Holds a throughput quota tied to a license GUID and an expiry time. Create assigns a fresh
 * PoolId, and UpdateQuota replaces the quota value outright.
 */
namespace PriraTor.WebApps.Capture.Throughput.Domain
{
    public class Pool
    {
        /// <summary>
        /// This parameterless constructor leaves Id at its default; only Create generates a new
        /// PoolId.
        /// </summary>
        public Pool()
        {
        }
        private Pool(Guid license, long quota, DateTime expiry)
        {
            Id = PoolId.New();
            License = license;
            Quota = quota;
            Expiry = expiry;
        }
        public static Pool Create(Guid license, long quota, DateTime expiry)
        {
            return new Pool(license, quota, expiry);
        }

        public Guid License { get; set; }
        public PoolId Id { get; set; }
        public DateTime Expiry { get; set; }
        public long Quota { get; set; }

        public void UpdateQuota(long quota)
        {
            Quota = quota;
        }
    }
}
