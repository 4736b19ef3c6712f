/*
 * Reads hosting and app settings from IConfiguration, working out two mode flags once in the
 * constructor and giving typed lookups with fallback defaults. Azure mode needs
 * HostingOptions:BlobContainer and HostingOptions:AzureLicensing to both exist and be non-empty.
 * Environment host names need only the licensing section to exist. Storage access uses a
 * connection string, or, if there is none, an account name with DefaultAzureCredential.
 */
using Azure.Core;
using Azure.Identity;
using Azure.Storage.Blobs;
using Microsoft.Extensions.Configuration;
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Services;

public class ConfigurationService
{
    private readonly IConfiguration _configuration;
    private readonly SettingsManager _settingsManager;

    public ConfigurationService(IConfiguration configuration, SettingsManager settingsManager)
    {
        _configuration = configuration;
        _settingsManager = settingsManager;

        var isAzureContainer = _configuration?.GetSection("HostingOptions:BlobContainer");
        var isAzureLicense = _configuration?.GetSection("HostingOptions:AzureLicensing");

        // Exists() is also true for a section that has children but no value, so the values are
        // checked for content below.
        if (isAzureContainer != null && isAzureContainer.Exists() && isAzureLicense != null && isAzureLicense.Exists())
        {
            var containerName = isAzureContainer.Value;
            var licensing = isAzureLicense.Value;

            if (!string.IsNullOrEmpty(containerName) && !string.IsNullOrEmpty(licensing))
            {
                IsAzureMode = true;
            }
        }

        // Only existence is checked here, so an empty AzureLicensing value still turns this flag
        // on while Azure mode stays off.
        if (isAzureLicense != null && isAzureLicense.Exists())
        {
            AllowEnvironmentHostName = true;
        }
    }

    public bool IsAzureMode { get; }
    public bool AllowEnvironmentHostName { get; }

    public int GetProcessorCount()
    {
        // A missing or non-numeric value falls back to one thread; a parsed zero or negative
        // number is returned unchanged.
        if (!int.TryParse(_configuration.GetSection("apps:indexing:processManager:processingThreads").Value,
                out var configCount))
        {
            configCount = 1;
        }

        return configCount;
    }

    public int GetPreProcessorCount()
    {
        if (!int.TryParse(
                _configuration.GetSection("apps:indexing:processManager:preProcessingThreads").Value,
                out var configCount))
        {
            configCount = 1;
        }

        return configCount;
    }
    public int GetOcrThreadsLimit()
    {
        // Falls back to 8 when RestrictOcrThreads is absent or not an integer.
        if (!int.TryParse(_configuration.GetSection("HostingOptions:RestrictOcrThreads").Value, out var threadsLimit))
        {
            threadsLimit = 8;
        }
        return threadsLimit;
    }
    public string? IndexingDatabaseProvider()
    {
        return _configuration.GetSection("apps:indexing:event:store:provider")?.Value?.ToString();
    }
    public string? FormsDatabaseProvider()
    {
        return _configuration.GetSection("apps:forms:event:store:provider")?.Value?.ToString();
    }
    /// <summary>
    /// Decided by the settings manager's cached cloud license access token, not by IConfiguration.
    /// </summary>
    public bool IsCloudLicensed()
    {
        return !_settingsManager.Cached.CloudLicenseConfiguration.AccessToken.IsNullOrEmpty();
    }

    public BlobServiceClient GetAzureStorageConnection()
    {
        var hostingOptions = _configuration.GetSection("HostingOptions");
        var connectionString = hostingOptions?.GetSection("ContainerConnectionString")?.Value;
        // The connection string takes precedence; identity-based access is used only when it is
        // missing or empty.
        if (string.IsNullOrEmpty(connectionString))
        {
            var accountName = hostingOptions.GetSection("StorageAccountName")?.Value;
            var managedClientId = hostingOptions.GetSection("ManagedClientId")?.Value;
            var blobServiceClient = new BlobServiceClient(new Uri(string.Format("https://{0}.blob.core.windows.net", accountName)), new DefaultAzureCredential(new DefaultAzureCredentialOptions() { ManagedIdentityClientId = managedClientId }));
            return blobServiceClient;
        }

        return new BlobServiceClient(connectionString);
    }

    public string? GetAzureContainerName()
    {
        // Reads the same key that the constructor checks for Azure mode, and returns null when it
        // is unset.
        return _configuration.GetSection("HostingOptions")?.GetSection("BlobContainer")?.Value;
    }
}
