// Written for the build: the Azure storage summary that the administration dashboard (016) shows and the web
// host (089) registers (not shipped). It reads the same HostingOptions as AzureBlobFilesystem and makes no call
// to the storage account.
using System;
using System.Threading.Tasks;
using Azure.Storage.Blobs;
using Microsoft.Extensions.Configuration;

namespace PriraTor.WebApps.Common.Infrastructure.Filesystem.AzureBlob
{
    /// <summary>
    /// The storage account the blob file system uses and the address of its blob service.
    /// </summary>
    public class AzureStorageInfo
    {
        public string BlobName { get; set; }
        public string AccountName { get; set; }
    }

    public class AzureBlobInfoService
    {
        private readonly IConfiguration _configuration;

        public AzureBlobInfoService(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// With a connection string, its account and blob endpoint; otherwise the configured account name
        /// and its default blob endpoint.
        /// </summary>
        public Task<AzureStorageInfo> GetInfo()
        {
            var hostingOptions = _configuration.GetSection("HostingOptions");
            var key = hostingOptions["ContainerConnectionString"];
            if (!string.IsNullOrEmpty(key))
            {
                var client = new BlobServiceClient(key);
                return Task.FromResult(new AzureStorageInfo { AccountName = client.AccountName, BlobName = client.Uri.ToString() });
            }

            var accountName = hostingOptions["StorageAccountName"];
            return Task.FromResult(new AzureStorageInfo
            {
                AccountName = accountName,
                BlobName = string.IsNullOrEmpty(accountName) ? null : new Uri($"https://{accountName}.blob.core.windows.net").ToString()
            });
        }
    }
}
