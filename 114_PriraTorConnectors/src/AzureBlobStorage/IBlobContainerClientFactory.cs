/*
 * Builds a BlobContainerClient for a named container from connection settings. The upload and
 * import actions both use it.
 */
using Azure.Storage.Blobs;
using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AzureBlobStorage
{
    internal interface IBlobContainerClientFactory
    {
        BlobContainerClient Create(ILogger logger, ISettings connection_settings, string blob_container_name);
    }
}
