namespace PriraTor.Connectors.AzureBlobStorage;

using Azure.Identity;
using Azure.Storage;
using global::Azure.Storage.Blobs;
using Microsoft.Extensions.Logging;
using System;

/// <summary>
/// Constructs <see cref="BlobContainerClient"/> instances
/// </summary>
internal sealed class BlobContainerClientFactory
{
    private readonly ILogger _logger;

    /// <summary>
    /// Initialises an instance of the <see cref="BlobContainerClientFactory"/> class
    /// </summary>
    /// <param name="logger">The logging interface</param>
    public BlobContainerClientFactory(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Creates a new <see cref="BlobContainerClient"/> instance
    /// </summary>
    /// <param name="options">The connection options</param>
    /// <param name="blob_container_name">The name of the target blob container</param>
    /// <returns>A new <see cref="BlobContainerClient"/> instance</returns>
    /// <exception cref="NotSupportedException">Thrown when the authentication method is not supported</exception>
    public BlobContainerClient Create(ConnectionOptions options, string blob_container_name)
    {
        switch (options.AuthenticationMethod)
        {
            case AuthenticationMethods.ACCESS_KEY:
                {
                    _logger.LogDebug($"Creating {nameof(BlobContainerClient)} using Access Key");
                    // The account name goes into the host name unescaped, so an invalid name makes
                    // the Uri constructor throw.
                    var uri = BuildBlobUri(options.StorageAccountName, blob_container_name);
                    var shared_key_credential = new StorageSharedKeyCredential(options.StorageAccountName!, options.AccessKey!);
                    return new BlobContainerClient(uri, shared_key_credential, null);
                }

            case AuthenticationMethods.ACCOUNT_CONNECTION_STRING:
                _logger.LogDebug($"Creating {nameof(BlobContainerClient)} using Connection String");
                // The connection string carries the account and credentials; only the container
                // name comes from the caller.
                return new BlobContainerClient(options.ConnectionString, blob_container_name);

            case AuthenticationMethods.MANAGED_IDENTITY:
                {
                    _logger.LogDebug($"Creating {nameof(BlobContainerClient)} using Managed Identity");
                    var uri = BuildBlobUri(options.StorageAccountName, blob_container_name);
                    // A null ClientId selects the system-assigned identity.
                    var identity_credential = new ManagedIdentityCredential(options.ClientId);
                    return new BlobContainerClient(uri, identity_credential, null);
                }

            case AuthenticationMethods.SHARED_ACCESS_SIGNATURE:
                {
                    _logger.LogDebug($"Creating {nameof(BlobContainerClient)} using SAS URI");
                    var blob_uri_builder = new BlobUriBuilder(new Uri(options.SasUrl!));

                    // Use the specified container name if the container name is missing from the URI
                    if (string.IsNullOrEmpty(blob_uri_builder.BlobContainerName)
                        && !string.IsNullOrEmpty(blob_container_name))
                    {
                        blob_uri_builder.BlobContainerName = blob_container_name;
                    }

                    var container_uri = blob_uri_builder.ToUri();
                    return new BlobContainerClient(container_uri);
                }
        }

        throw new NotSupportedException($"Authentication method '{options.AuthenticationMethod}' is not supported");
    }

    /// <summary>
    /// Checks whether the options supplied provides the blob container name
    /// </summary>
    /// <param name="options">The connection options</param>
    /// <returns>True if the BLOB container is known, otherwise false</returns>
    public static bool IsBlobContainerKnown(ConnectionOptions options)
    {
        // Parses SasUrl even though the method is already known, so a malformed URL throws here.
        return options.AuthenticationMethod == AuthenticationMethods.SHARED_ACCESS_SIGNATURE
               && !string.IsNullOrEmpty(new BlobUriBuilder(new Uri(options.SasUrl!)).BlobContainerName);
    }

    /// <summary>
    /// Build a URI from the components supplied
    /// </summary>
    /// <param name="storage_account_name">The name of the storage account</param>
    /// <param name="blob_container_name">The name of the blob container in the storage account</param>
    /// <returns>The URI</returns>
    private static Uri BuildBlobUri(string? storage_account_name, string blob_container_name)
    {
        var account_uri = new Uri($"https://{storage_account_name}.blob.core.windows.net");

        return new BlobUriBuilder(account_uri)
        {
            BlobContainerName = blob_container_name
        }.ToUri();
    }
}
