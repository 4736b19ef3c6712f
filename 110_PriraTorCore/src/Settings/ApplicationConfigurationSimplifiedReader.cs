/*
 * Reads individual server and licensing values from the Settings section of a config file, giving
 * an empty string or false when a key is absent. The license server URL is the one value with
 * logic: configs older than a set build version have their server name and port turned into a tcp
 * URL.
 */
using PriraTor.Settings;

namespace PriraTor.Core.Settings;

public class ApplicationConfigurationSimplifiedReader
{
    private readonly IConfigFile _config;

    public ApplicationConfigurationSimplifiedReader(IConfigFile config)
    {
        _config = config;
    }

    public string ReadAuthorityServerUrl()
    {
        return _config.GetSetting("Settings", "AuthorityServerUrl", string.Empty);
    }

    public string ReadAuthorityServerApiKey()
    {
        return _config.GetSetting("Settings", "AuthorityServerApiKey", string.Empty);
    }
    public string ReadAuthorityServerTenantId()
    {
        return _config.GetSetting("Settings", "AuthorityServerTenantId", string.Empty);
    }

    public bool ReadLicensingUsingServer()
    {
        return _config.GetSetting("Settings", "LicensingUsingServer", false);
    }

    public string ReadLicenseServerUrl()
    {
        // A missing BuildVersion yields -1, which is below the threshold, so such configs always
        // take the old-style path.
        int build_version = _config.GetSetting("Settings", "BuildVersion", -1);

        // Read old style config to handle closed systems. We cannot just use a newer
        // update from the update server because it could contain a higher bulid version that wouldn't work
        // with these older configs.
        const int first_supported_version = 3285;

        if (build_version < first_supported_version)
        {
            string old_license_server_name =
                _config.GetSetting("Settings", "ServerName", string.Empty)?.Trim();

            int old_license_server_port = _config.GetSetting("Settings", "ServerPort", 32356);

            if (string.IsNullOrWhiteSpace(old_license_server_name))
            {
                return string.Empty;
            }

            return $"tcp://{old_license_server_name}:{old_license_server_port}";
        }

        // Build versions at or above the threshold read LicenseServerUrl directly and ignore
        // ServerName and ServerPort.
        return _config.GetSetting("Settings", "LicenseServerUrl", string.Empty);
    }

    public string ReadLicenseServerApiKey()
    {
        return _config.GetSetting("Settings", "LicenseServerApiKey", string.Empty);
    }
    public string ReadLicenseServerTenantId()
    {
        return _config.GetSetting("Settings", "LicenseServerTenantId", string.Empty);
    }

    public bool ReadUseDualRoutingMode()
    {
        return _config.GetSetting("Settings", "UseDualRoutingMode", false);
    }
}
