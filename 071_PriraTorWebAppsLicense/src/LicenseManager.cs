/*
 * Holds the currently loaded license and works out its status on demand. The constructor builds
 * the license reader once from the key stream. Load then imports a license stream through that
 * reader and, on success, builds the quota view from the imported license. Status is recomputed on
 * every read. It compares the license expiry with the start of today and the licensed host with
 * the machine name produced by the host-name lookup. TryGetModule lets callers find a licensed
 * module by name.
 */
using System.IO;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Licensing;
using NodaTime;
using Serilog;

namespace PriraTor.WebApps.License;

public class LicenseManager : ILicenseManager
{
    private readonly ILogger _logger = Log.ForContext<LicenseManager>();
    private readonly ConfigurationService _configurationService;
    private readonly LicenseReader _reader;

    public LicenseManager(Stream key, ConfigurationService configurationService)
    {
        _reader = LicenseReader.Create(key, _logger.ForContext<LicenseReader>());
        _configurationService = configurationService;
    }

    public void Load(Stream stream)
    {
        // If Import throws, the exception is logged and both License and LicenseQuota keep
        // whatever values they had before, so a failed reload leaves the earlier license in place.
        try
        {
            License = _reader.Import(stream);
            LicenseQuota = new LicenseQuota(License);
        }
        catch (Exception e)
        {
            _logger.Warning("Failed to load existing license");
            _logger.Debug(e, "Reader failed to import existing license");
        }
    }

    public Licensing.License? License { get; private set; }
    public ILicenseQuota LicenseQuota { get; private set; }
    public ILicenseStatus Status => getStatus();

    public string HostName => getHostname();

    #region Private methods  

    private string getHostname()
    {
        // The environment value is used only when configuration allows it and the variable is
        // non-empty; otherwise the DNS host name is used.
        if (_configurationService.AllowEnvironmentHostName)
        {
            var envHostName = Environment.GetEnvironmentVariable("NORVETRA_AZURE_HOSTNAME");
            if (!string.IsNullOrEmpty(envHostName))
            {
                return envHostName;
            }
        }

        var hostname = System.Net.Dns.GetHostName();
        
        // A bare name such as web01 gets the machine's domain appended, giving web01.corp.local; a
        // name that already contains a dot is returned unchanged.
        if (!hostname.Contains('.'))
        {
            var domain = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName;
            if (!string.IsNullOrEmpty(domain))
            {
                hostname = $"{hostname}.{domain}";
            }
        }
        
        return hostname;
    }

    private LicenseStatus getStatus()
    {
        // Local midnight today, so a license whose expiry falls at any time today is not yet
        // expired; with no license the lifted comparison yields false.
        var now = LocalDate.FromDateTime(DateTime.Now).AtMidnight().ToDateTimeUnspecified();
        return new LicenseStatus
        {
            Found = License != null,
            Signed = License?.Valid ?? false,
            Expired = License?.Expiry < now,
            CorrectHost = checkHost(License),
            HostName = getHostname(),
            Demonstration = License != null && License.Type == Licensing.Type.Demonstration
        };
    }

    private bool checkHost(Licensing.License license)
    {
        // Case-insensitive match against HostName, which resolves the host name again on each
        // call.
        return license != null && license.Host.Equals(HostName, StringComparison.InvariantCultureIgnoreCase);
    }
    #endregion

    public bool TryGetModule(string name, out Licensing.Module module)
    {
        // Exact, case-sensitive name match; returns false when no license is loaded or no module
        // has that name.
        module = License?.LicensedModules.FirstOrDefault(m => m.Name == name);
        return module != null;
    }
}
