/*
 * Synchronises the locally installed licence with a remote licence service. CheckLicense lets only
 * one call through at a time and runs SyncLicense. SyncLicense picks an access token and posts the
 * host name, the stored refresh token and, optionally, usage statistics from getStatistics. It
 * then reads back a licence payload. A non-empty payload goes to LoadLicense, which checks it with
 * the licence manager, replaces the licence file and rebuilds the quota pools. Only after that are
 * the new refresh token, licence ids and sync time written into the cached
 * CloudLicenseConfiguration and saved.
 */
using System.IO.Abstractions;
using System.Net;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Text;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.License.Cloud.Models;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Serilog;
using ILogger = Serilog.ILogger;

namespace PriraTor.WebApps.License.Cloud
{
    public class LicenseCloudService
    {
        #region private fields

        private readonly SettingsManager _settingsManager;

        private readonly ILicenseManager _licenseManager;

        private readonly IFileSystem _filesystem;

        private readonly ILicensePoolManager _poolManager;

        private readonly IndexingReadContext _indexingReadContext;

        private readonly FormsReadContext _formsReadContext;

        private readonly StorageContext _storageContext;

        private readonly ConfigurationService _configurationService;

        /// <summary>
        /// Has a single permit, so only one sync at a time touches the cached settings object and
        /// the licence files.
        /// </summary>
        private readonly SemaphoreSlim Slim = new SemaphoreSlim(1);

        private readonly ILogger _logger = Log.ForContext<LicenseCloudService>();

        #endregion

        public LicenseCloudService(IFileSystem filesystem, ILicenseManager licenseManager,
            SettingsManager settingsManager, ILicensePoolManager poolManager, IndexingReadContext indexingReadContext,
            FormsReadContext formsReadContext, StorageContext storageContext, ConfigurationService configurationService)
        {
            _licenseManager = licenseManager;
            _filesystem = filesystem;
            _settingsManager = settingsManager;
            _poolManager = poolManager;
            _indexingReadContext = indexingReadContext;
            _formsReadContext = formsReadContext;
            _storageContext = storageContext;
            _configurationService = configurationService;
        }

        /// <summary>
        /// Waits for the permit and releases it in finally, so a sync that throws does not block
        /// later calls. It returns true only when a new licence was loaded and the settings were
        /// saved.
        /// </summary>
        public async Task<bool> CheckLicense(string? accessToken = null, bool jobSync = true)
        {
            try
            {
                await Slim.WaitAsync();
                return await SyncLicense(accessToken, jobSync);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                Slim.Release();
            }
        }

        /// <summary>
        /// Returns false when there is no token, the body deserialises to null, the payload is
        /// empty, or a job sync fails to load the licence. It throws when the server reports
        /// failure, when the request itself fails, or when loading fails with jobSync false.
        /// </summary>
        private async Task<bool> SyncLicense(string? accessToken = null, bool jobSync = true)
        {
            var config = _settingsManager.Cached.CloudLicenseConfiguration;

            // An explicit accessToken wins over the stored one, so a caller can try a new token
            // before it is saved.
            var serviceToken = accessToken ?? config.AccessToken;

            if (string.IsNullOrEmpty(serviceToken))
            {
                // user has no token - do nothing
                return false;
            }

            // The new token and the cleared refresh token change the cached object at once, but
            // they reach disk only through the Save after a successful load.
            if (!string.IsNullOrEmpty(accessToken))
            {
                // its been manually set - discard refresh token
                config.AccessToken = accessToken;
                config.RefreshToken = "";
                _logger.Information("Updating access token");
            }

            var httpClient = new HttpClient();

            // The token goes in a custom header, and TryAddWithoutValidation skips the header
            // value checks HttpClient would otherwise apply.
            httpClient.DefaultRequestHeaders.TryAddWithoutValidation("X-CLOUD-NORVETRA-LICENSE-SERVICE", serviceToken);

            var body = new SyncLicenseRequestModel()
            {
                HostName = getHostname(),
                RefreshToken = config.RefreshToken
            };

            // When jobSync is false, LicenseStatistics stays null and no database queries run.
            if (jobSync)
            {
                body.LicenseStatistics = await getStatistics();
            }

            var postContent = new StringContent(JsonConvert.SerializeObject(body, Formatting.Indented),
                Encoding.UTF8, "application/json");

            var response = await httpClient.PostAsync(LicensingEndpoint, postContent);


            // The HTTP status code is not inspected; success or failure comes from the body's
            // Success flag below.
            var data = await response.Content.ReadAsStringAsync();

            var responseObject = JsonConvert.DeserializeObject<SyncLicenseResponseModel>(data);

            // JsonConvert gives null for an empty body or a literal null, and that case counts as
            // "no update" rather than an error.
            if (responseObject is null)
            {
                return false;
            }
            
            if (!responseObject.Success)
            {
                _logger.Error("Server responded with failure");
                throw new Exception($"Server responded with failure: {responseObject?.Message} - code {responseObject?.State}");
            }

            if (string.IsNullOrEmpty(responseObject.LicensePayload))
            {
                _logger.Information("Empty License payload returned. Exisitng update");
                return false;
            }

            try
            {
                // The payload string is turned into UTF-16 bytes in memory, so LoadLicense can
                // work from a stream without a download file.
                using (var sr = new MemoryStream(Encoding.Unicode.GetBytes(responseObject.LicensePayload)))
                {
                    await LoadLicense(sr);
                }

                // These fields are set only after LoadLicense succeeded, so a rejected payload
                // leaves the previous refresh token and ids in place.
                config.RefreshToken = responseObject.RefreshToken;
                config.CmsLicenseId = responseObject.CmsLicenseId;
                config.LicenseId = responseObject.LicenseId;
                config.LastSynced = DateTimeOffset.Now;

                await _settingsManager.Save(true);

                _logger.Information("Successfully updated license");

                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Cloud sync errored");
                // A background job sync logs the failure and returns false. A call with jobSync
                // false rethrows, so its caller sees why the load failed.
                if (!jobSync)
                {
                    throw;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts activity in the 24 hours before the call and the quota used in the pools that
        /// match the current licence's expiry dates.
        /// </summary>
        private async Task<NorvetraLicenseStatisticsModel> getStatistics(bool includeFullVersion = true)
        {
            var pastDay = DateTimeOffset.Now.AddDays(-1);

            var stats = new NorvetraLicenseStatisticsModel();
            var itemsCreated = await _indexingReadContext.Items.Where(y => y.Added > pastDay).CountAsync();
            var itemsProcessed = await _indexingReadContext.Items.Where(y => y.Indexed > pastDay).CountAsync();

            stats.IndexingItemsProcessed = itemsProcessed;
            stats.IndexingItemsAdded = itemsCreated;

            var formsCreated = await _formsReadContext.Forms.Where(y => y.Created > pastDay).CountAsync();
            // The cast to a nullable enum lets the comparison match the nullable Status column;
            // only forms exported within the past day are counted.
            var formsProcessed = await _formsReadContext.Forms.Where(y => y.Modified > pastDay && y.Status == (Forms.EF.Model.FormStatusEnum?)Forms.EF.Model.FormStatusEnum.Exported).CountAsync();

            stats.FormsProcessed = formsProcessed;
            stats.FormsCreated = formsCreated;

            // The quota is null until a licence loads: no pool then is the current one.
            var appCreditQuotaExpiry = _licenseManager.LicenseQuota?.AppCreditQuotaExpiry;
            var indexingQuotaExpiry = _licenseManager.LicenseQuota?.IndexingQuotaExpiry;
            var formsQuotaExpiry = _licenseManager.LicenseQuota?.FormsQuotaExpiry;

            // sum the app credits used for the current plan
            var currentAppCreditPoolId = await _storageContext.AppCreditPools
                .Where(y => y.Expiry == appCreditQuotaExpiry)
                .Select(y => y.Id)
                .FirstOrDefaultAsync();

            decimal appCreditsUsed = 0;

            // A failure while summing only logs, and app credit usage is then reported as 0
            // instead of failing the whole sync.
            try {
                appCreditsUsed = await _storageContext.AppCreditQuotas.Where(y => y.PoolId == currentAppCreditPoolId)
                .SumAsync(y => y.Units);
            } catch (Exception ex) {
                _logger.Error(ex, "An error occurred while calculating app credit sum");
            }
            

            var currentIndexingQuotaPoolId = await _storageContext.IndexingPools
                .Where(y => y.Expiry == indexingQuotaExpiry)
                .Select(y => y.Id)
                .FirstOrDefaultAsync();

            var indexingQuotaUsed = await _storageContext.IndexingQuotas.Where(y => y.PoolId == currentIndexingQuotaPoolId)
                .CountAsync();

            var currentFormQuotaPoolId = await _storageContext.FormPools
                .Where(y => y.Expiry == formsQuotaExpiry)
                .Select(y => y.Id)
                .FirstOrDefaultAsync();

            var formQuotaUsed = await _storageContext.FormQuotas.Where(y => y.PoolId == currentFormQuotaPoolId)
                .CountAsync();

            // Rounds up, so 12.1 units used is reported as 13.
            stats.AppCreditUsed  = (long) Math.Ceiling(appCreditsUsed);
            stats.IndexingQuotaUsed = indexingQuotaUsed;
            stats.FormsQuotaUsed = formQuotaUsed;
            stats.Version = _settingsManager.Cached.Version;

            if (includeFullVersion)
            {
                var entryAssemblyInfo = typeof(SettingsManager).Assembly;
                var assemblyLocation = entryAssemblyInfo.Location;

                // Assembly.Location is empty, for example, in single-file deployments, and then
                // Build is left null.
                if (!string.IsNullOrEmpty(assemblyLocation))
                {
                    var exeVersionInfo =
                        System.Diagnostics.FileVersionInfo.GetVersionInfo(assemblyLocation);

                    stats.Build = exeVersionInfo.ProductVersion;
                }
            }

            // The null-conditional chain leaves Url null when no notification settings exist.
            stats.Url = _settingsManager.Cached?.NotificationSettings?.EmailUrl;

            return stats;
        }

        /// <summary>
        /// When allowed, a non-empty NORVETRA_AZURE_HOSTNAME value is used as it stands. Otherwise
        /// the DNS host name is used, and a bare name gets the machine's domain appended: "host1"
        /// on domain "example.local" becomes "host1.example.local".
        /// </summary>
        private string getHostname()
        {
            if (_configurationService.AllowEnvironmentHostName)
            {
                string hostname = System.Environment.GetEnvironmentVariable("NORVETRA_AZURE_HOSTNAME");
                if (!string.IsNullOrEmpty(hostname))
                {
                    return hostname;
                }
            }

            var hostName = Dns.GetHostName();

            if (!hostName.Contains('.'))
            {
                var domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                if (!string.IsNullOrEmpty(domainName))
                {
                    hostName = hostName + "." + domainName;
                }
            }

            return hostName;
        }

        /// <summary>
        /// Writes the licence to a temporary file and lets the licence manager load it from there.
        /// Only if that load succeeds is the file copied over license.xml. FileMode.Create
        /// truncates any existing file first.
        /// </summary>
        private async Task LoadLicense(Stream license, CancellationToken cancellationToken = default)
        {
            // copy the license to a temporary file 
            var tempFile = _filesystem.FileInfo.FromFileName("~/App_Data/license-upload.xml");

            try {
                await using (var writeFs = tempFile.OpenWrite())
                {
                    await license.CopyToAsync(writeFs, cancellationToken);
                }
            
                // test the license (throws exception if invalid or empty)
                await using (var tmpFs = tempFile.OpenRead())
                {
                    _licenseManager.Load(tmpFs);
                }
            
                const string licenseFilePath = "~/App_Data/license.xml";

                var f = _filesystem.FileInfo.FromFileName(licenseFilePath);

                await using (var writeFs = f.Open(FileMode.Create, FileAccess.Write))
                {
                    await using var sourceFs = tempFile.OpenRead();
                    await sourceFs.CopyToAsync(writeFs, cancellationToken);
                }
            } finally {
                // delete the temp license file
                if (tempFile.Exists) {
                    tempFile.Delete();
                }
            }

            // Reached only after the new licence is loaded, so the pools are rebuilt from it; an
            // exception above skips this step.
            await _poolManager.UpdatePools(cancellationToken);
            await _poolManager.UpdateRequiresThroughtput();

        }
        
        /// <summary>
        /// The licence service's sync address; the NORVETRA_LICENSE_SERVICE_URL setting (environment) points it
        /// elsewhere, as the NORVETRA_AZURE_HOSTNAME setting does for the host name.
        /// </summary>
        private static string LicensingEndpoint =>
            System.Environment.GetEnvironmentVariable("NORVETRA_LICENSE_SERVICE_URL") is { Length: > 0 } url ? url : DefaultLicensingEndpoint;

        private const string DefaultLicensingEndpoint = "https://license-admin.example/api/NorvetraLicense/v1/sync";
    }
}
