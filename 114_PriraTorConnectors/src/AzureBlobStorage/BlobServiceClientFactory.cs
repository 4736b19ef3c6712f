/*
 * Turns a ConnectionOptions into a BlobServiceClient for the whole storage account, choosing the
 * credential by the exact, case-sensitive authentication method string. Access Key and Managed
 * Identity build the account endpoint from the account name, while the connection string and SAS
 * URL variants carry their own endpoint. Connector.TestConnection uses it when
 * IsBlobContainerKnown returns false, so it can list containers.
 */
using System;
using Azure.Identity;
using Azure.Storage;
using Azure.Storage.Blobs;
using Azure.Storage.Sas;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AzureBlobStorage
{
    internal sealed class BlobServiceClientFactory
    {
        readonly ILogger _logger;

        public BlobServiceClientFactory(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Only the fields of options that the chosen method needs are read, and the others are
        /// ignored. The case labels must match the strings used in Connector's visibility switch.
        /// </summary>
        public BlobServiceClient Create(ConnectionOptions options)
        {
            switch (options.AuthenticationMethod)
            {
                case "Access Key":
                {
                    _logger.LogDebug("Creating BlobServiceClient using Access Key");

                    var endpoint = BuildBlobUri(options.StorageAccountName, null);
                    var authentication = new StorageSharedKeyCredential(options.StorageAccountName, options.AccessKey);
                    return new BlobServiceClient(endpoint, authentication);
                }

                case "Account Connection String":
                {
                    _logger.LogDebug("Creating BlobServiceClient using Connection String");

                    return new BlobServiceClient(options.ConnectionString);
                }
            
                case "Managed Identity":
                {
                    _logger.LogDebug("Creating BlobServiceClient using Managed Identity");

                    var endpoint = BuildBlobUri(options.StorageAccountName, null);
                    var authentication = new ManagedIdentityCredential(options.ClientId);
                    return new BlobServiceClient(endpoint, authentication);
                }

                case "Shared Access Signature":
                {
                    _logger.LogDebug("Creating BlobServiceClient using SAS URI");

                    // The signature lives in the URL query, so no credential object is passed. The
                    // URL is parsed by BlobUriBuilder and rebuilt before use.
                    var uri_builder = new BlobUriBuilder(new Uri(options.SasUrl));
                    var uri = uri_builder.ToUri();
                    return new BlobServiceClient(uri);
                }

                // A null method also lands here, since a switch on a null string matches no case
                // label.
                default:
                    throw new NotSupportedException($"Authentication method '{options.AuthenticationMethod}' is not supported");
            }
        }

        /// <summary>
        /// Both callers pass null for the container, so the builder has no container set and the
        /// result is the account-level endpoint on the public Azure blob host.
        /// </summary>
        static Uri BuildBlobUri(string storage_account_name, string blob_container_name)
        {
            var builder = new BlobUriBuilder(new Uri($"https://{storage_account_name}.blob.core.windows.net"))
            {
                BlobContainerName = blob_container_name
            };

            return builder.ToUri();
        }
    }
}
