using Azure.Identity;
using Azure.Storage;
using Azure.Storage.Blobs;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;

/// <summary>
/// Builds Azure blob clients from stored external connections, resolving placeholders and
/// decrypting stored secrets before use.
/// </summary>
public class AzureStorageConnectionFactory
{
    private readonly IEncryptionHelper _encryptionHelper;
    private readonly SettingsManager _settingsManager;

    public AzureStorageConnectionFactory(IEncryptionHelper encryptionHelper, SettingsManager settingsManager)
    {
        _encryptionHelper = encryptionHelper;
        _settingsManager = settingsManager;
    }

    /// <summary>
    /// Returns the associated BlobContainerClient with the external connection given
    /// </summary>
    /// <param name="externalConnectionId">The external connection Id</param>
    /// <param name="containerName">
    /// The next is only relevant for the SAS Url validation.
    /// When SAS is generated on the service level, the container name is not provided in the settings.
    /// This will allow to pass in which container to return within the sas url
    /// </param>
    /// <param name="filterContext">The filter context to use for file paths and connection based filters</param>
    /// <returns></returns>
    /// <exception cref="KeyNotFoundException">No external connection by id found</exception>
    /// <exception cref="InvalidCastException">Could not treat the external connection as an AzureStorageExternalConnection</exception>
    public async Task<BlobContainerClient> GetBlobContainerClient(Guid externalConnectionId, string containerName = null, FilterHelper? filterContext = null)
    {
        // Looks the connection up in the cached settings, so a connection that is not yet in the
        // cache is reported as missing.
        var externalConnection =
            _settingsManager.Cached.ExternalConnections.FirstOrDefault(y => y.Id == externalConnectionId);

        if (externalConnection == null)
        {
            throw new KeyNotFoundException("No external connection found");
        }

        // Only connections implementing IAzureStorageExternalConnection can be turned into blob
        // clients; other connection kinds are rejected here.
        if (externalConnection is not IAzureStorageExternalConnection azureStorage)
        {
            throw new InvalidCastException("Invalid external connection");
        }

        return await GetBlobContainerClient(azureStorage, containerName, filterContext);
    }

    /// <summary>
    /// Returns a BlobContainerClient
    /// </summary>
    /// <param name="azureStorage">The Azure storage connection</param>
    /// <param name="containerName">The container name
    /// The next is only relevant for the SAS Url validation.
    /// When SAS is generated on the service level, the container name is not provided in the settings.
    /// This will allow to pass in which container to return within the sas url
    /// </param>
    /// <param name="filterContext"></param>
    /// <returns></returns>
    public async Task<BlobContainerClient> GetBlobContainerClient(IAzureStorageExternalConnection azureStorage, string? containerName = "", FilterHelper? filterContext = null)
    {
        // Without a caller-supplied context, a default one is built with decrypted stored
        // passwords and global placeholders, so placeholders in the settings still resolve.
        if (filterContext == null)
        {
            filterContext = await buildFilter();
        }

        BlobServiceClient blobServiceClient = null;
        switch (azureStorage.AuthenticationType)
        {
            case "AzureStorage.AuthenticationType.AccessKey":
                // Placeholders are resolved before decryption here, the reverse of the connection
                // string branch, so the stored value is expected to be a placeholder expression
                // that yields ciphertext.
                var filterStorageAccessKey = await filterContext.Process((string)azureStorage.StorageAccessKey, false);
                var credential = new StorageSharedKeyCredential(
                    azureStorage.StorageAccountName,
                    _encryptionHelper.Decrypt((string)filterStorageAccessKey)
                );
                blobServiceClient = new BlobServiceClient(new Uri($"https://{azureStorage.StorageAccountName}.blob.core.windows.net"), credential);
                break;

            case "AzureStorage.AuthenticationType.ConnectionString":
                // The connection string is decrypted first and placeholders are resolved
                // afterwards, so the plaintext may contain placeholders.
                blobServiceClient = new BlobServiceClient((string)await filterContext.Process(_encryptionHelper.Decrypt(azureStorage.ConnectionString), false));
                break;

            case "AzureStorage.AuthenticationType.ManagedIdentity":
                blobServiceClient = new BlobServiceClient(
                    new Uri($"https://{azureStorage.StorageAccountName}.blob.core.windows.net"),
                    new ManagedIdentityCredential(azureStorage.ClientId));
                break;

            case "AzureStorage.AuthenticationType.SasUrl":
                // when only service level permissions are given, the url cannot be parsed as it attempts to break up the blob prefix
                // so we're going to handle it manually.
                var blobUriBuilder = new BlobUriBuilder(new Uri(_encryptionHelper.Decrypt(azureStorage.SasUrl)));
                // A container name from the URL takes precedence; the argument fills in only when
                // the URL has none.
                if (string.IsNullOrEmpty(blobUriBuilder.BlobContainerName) && !string.IsNullOrEmpty(containerName))
                {
                    blobUriBuilder.BlobContainerName = containerName;
                }

                // Returns directly because the SAS URL already carries the credential and no
                // service client is built.
                return new BlobContainerClient(blobUriBuilder.ToUri());
            default:
                throw new NotSupportedException("Authentication Type " + azureStorage.AuthenticationType +
                                                " not supported.");
        }

        // With a null or empty containerName the returned client has no usable container name.
        return blobServiceClient.GetBlobContainerClient(containerName);
    }

    /// <summary>
    /// Returns the associated BlobServiceClient with the external connection given
    /// </summary>
    /// <param name="externalConnectionId">The external connection Id</param>
    /// <returns></returns>
    /// <exception cref="KeyNotFoundException">No external connection by id found</exception>
    /// <exception cref="InvalidCastException">Could not treat the external connection as an AzureStorageExternalConnection</exception>
    public async Task<BlobServiceClient> GetBlobServiceClient(Guid externalConnectionId, string containerName = null, FilterHelper? filterContext = null)
    {
        var externalConnection =
            _settingsManager.Cached.ExternalConnections.FirstOrDefault(y => y.Id == externalConnectionId);

        if (externalConnection == null)
        {
            throw new KeyNotFoundException("No external connection found");
        }

        if (externalConnection is not IAzureStorageExternalConnection azureStorage)
        {
            throw new InvalidCastException("Invalid external connection");
        }

        return await GetBlobServiceClient(azureStorage, containerName, filterContext);
    }

    /// <summary>
    /// Returns a BlobServiceClient
    /// </summary>
    /// <param name="azureStorage">The Azure storage connection</param>
    /// <param name="containerName">The container name
    /// The next is only relevant for the SAS Url validation.
    /// When SAS is generated on the service level, the container name is not provided in the settings.
    /// This will allow to pass in which container to return within the sas url
    /// </param>
    /// <returns></returns>
    public async Task<BlobServiceClient> GetBlobServiceClient(IAzureStorageExternalConnection azureStorage, string? containerName = "", FilterHelper? filterContext = null)
    {
        if (filterContext == null)
        {
            filterContext = await buildFilter();
        }

        switch (azureStorage.AuthenticationType)
        {
            case "AzureStorage.AuthenticationType.AccessKey":
                var filterStorageAccessKey = await filterContext.Process((string)azureStorage.StorageAccessKey, false);
                var credential = new StorageSharedKeyCredential(
                    azureStorage.StorageAccountName,
                    _encryptionHelper.Decrypt((string)filterStorageAccessKey)
                );
                return new BlobServiceClient(new Uri($"https://{azureStorage.StorageAccountName}.blob.core.windows.net"), credential);
            case "AzureStorage.AuthenticationType.ConnectionString":
                // Decryption before placeholder resolution matches the container-client connection
                // string branch.
                return new BlobServiceClient((string)await filterContext.Process(_encryptionHelper.Decrypt(azureStorage.ConnectionString), false));
            case "AzureStorage.AuthenticationType.ManagedIdentity":
                return new BlobServiceClient(
                    new Uri($"https://{azureStorage.StorageAccountName}.blob.core.windows.net"),
                    new ManagedIdentityCredential(azureStorage.ClientId));
            case "AzureStorage.AuthenticationType.SasUrl":
                // Unlike the container variant, the SAS URL is used as stored, so any container
                // segment it holds is not separated out.
                return new BlobServiceClient(new Uri(_encryptionHelper.Decrypt(azureStorage.SasUrl)));
            default:
                throw new NotSupportedException("Authentication Type " + azureStorage.AuthenticationType +
                                                " not supported.");
        }
    }

    private async Task<FilterHelper> buildFilter()
    {
        var builder = new FilterContextBuilderFactory().Default();
        builder.AddPasswords(getPasswords());
        builder.AddGlobalPlaceholders(_settingsManager);
        return new FilterHelper(builder.Build());
    }
    
    /// <summary>
    /// Empty stored passwords are skipped so nothing is decrypted from an empty value; every other
    /// value is decrypted on each call.
    /// </summary>
    private List<FilterPrimitive<string>> getPasswords()
    {
        return _settingsManager.Cached.ConnectionPasswordStores.Where(p => !string.IsNullOrEmpty(p.Value))
            .Select(y => new FilterPrimitive<string>(y.Name, _encryptionHelper.Decrypt(y.Value))).ToList();
    }
}
