using System;
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.Core.AuthorityServer
{
    /// <summary>
    /// Disposable, so the owner must dispose it after use.
    /// </summary>
    public interface ILicenseClient : IDisposable
    {
        Uri ServerUri { get; }
        string ApiKey { get; }
        string TenantId { get; }

        ApiResult<LicenseServerInfo> GetServerInfo();
        ApiResult<LicenseKey> GetFile();

        ApiResult GrabLicense(string network_key);
        ApiResult RenewLicense();
        ApiResult ReleaseLicense();

        ApiResult<Uri> DiscoverWebServerUrl();
    }

    public enum AuthorityServerSettingsSource
    {
        /// <summary>
        /// Zero, so an unset source reads as None.
        /// </summary>
        None = 0,
        SettingsFile = 1,
        ConcurrentLicense = 2,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Concurrent = ConcurrentLicense,
    }
}
