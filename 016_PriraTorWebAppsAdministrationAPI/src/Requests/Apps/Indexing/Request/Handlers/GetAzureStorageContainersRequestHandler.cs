/*
 * Lists the blob container names that an Azure storage external connection can reach. Handle
 * resolves the connection from the cached settings through getConnection. It then either returns
 * the one container named in a container-level SAS URL, or asks AzureStorageConnectionFactory for
 * a service client and lists every container that client sees.
 */
using System.Security.Principal;
using Azure.Storage.Blobs;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Encryption;
using MediatR;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Util.Filter;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request.Handlers;

public class GetAzureStorageContainersRequestHandler : IRequestHandler<GetAzureStorageContainersRequest, string[]>
{
    private readonly SettingsManager _settingsManager;
    private readonly IProfileService _profileService;
    private readonly IPrincipal _user;
    private readonly IEncryptionHelper _encryptionHelper;
    private readonly AzureStorageConnectionFactory _azureStorageConnectionFactory;
    private readonly FilterContextBuilderFactory _filterContextBuilderFactory = new();
    
    public GetAzureStorageContainersRequestHandler(
        SettingsManager settingsManager,
        IProfileService profileService,
        IPrincipal user,
        IEncryptionHelper encryptionHelper,
        AzureStorageConnectionFactory azureStorageConnectionFactory)
    {
        _settingsManager = settingsManager;
        _profileService = profileService;
        _user = user;
        _encryptionHelper = encryptionHelper;
        _azureStorageConnectionFactory = azureStorageConnectionFactory;
    }
    
    public async Task<string[]> Handle(GetAzureStorageContainersRequest request, CancellationToken cancellationToken)
    {
        var connection = getConnection(request.ExternalConnectionId);
        
        if (connection!.AuthenticationType == "AzureStorage.AuthenticationType.SasUrl")
        {
            // For an SasUrl based connection - which is configured at the container based level
            // Return the associated container in the restricted url
            var uriBuilder = new BlobUriBuilder(new Uri(_encryptionHelper.Decrypt(connection!.SasUrl)));
            // An account-level SAS URL has no container in its path, so the name is empty and the
            // code falls through to listing containers with the factory client.
            if (!string.IsNullOrEmpty(uriBuilder.BlobContainerName))
            {
                return [uriBuilder.BlobContainerName];
            }
        }

        // Otherwise get all available containers
        var blobServiceClient = await _azureStorageConnectionFactory.GetBlobServiceClient(connection.Id);
        // GetBlobContainers pages through results lazily; ToArray enumerates every page before
        // returning.
        return blobServiceClient.GetBlobContainers()
            .Select(y => y.Name)
            .ToArray();
    }
    
    /// <summary>
    /// Throws KeyNotFoundException when no cached connection has the id, and InvalidCastException
    /// when the match is not an Azure storage connection, so the caller always gets a non-null
    /// connection back.
    /// </summary>
    private IAzureStorageExternalConnection getConnection(Guid externalConnectionId)
    {
        var connection = _settingsManager.Cached.ExternalConnections.FirstOrDefault(y => y.Id == externalConnectionId);
        if (connection == null)
        {
            throw new KeyNotFoundException("No external connection found");
        }
        
        var azureStorageConnection = connection as IAzureStorageExternalConnection;
        if (azureStorageConnection == null)
        {
            throw new InvalidCastException("Invalid external connection");
        }

        return azureStorageConnection;
    }
}
