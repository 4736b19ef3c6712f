namespace PriraTor.WebApps.License
{
    /// <summary>
    /// Hands a newly loaded licence on to the quota pools (implemented by LicensePoolManager, called by LicenseCloudService
    /// after a synced licence is loaded).
    /// </summary>
    public interface ILicensePoolManager
    {
        Task UpdatePools(CancellationToken cancellationToken = default);

        Task UpdateRequiresThroughtput();
    }
}
