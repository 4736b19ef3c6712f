/*
 * Uploads one local file into the container held by the BlobContainerClient given at construction.
 * The blob is named from an optional folder prefix plus the file's own name, and the blob's URI is
 * returned.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Azure.Storage.Blobs;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AzureBlobStorage
{
    class BlobUploader
    {
        readonly ILogger _logger;
        readonly BlobContainerClient _containerClient;

        public BlobUploader(ILogger logger, BlobContainerClient container_client)
        {
            _logger = logger;
            _containerClient = container_client;
        }

        /// <summary>
        /// Blocks the calling thread until the async upload finishes, and the upload cannot be
        /// cancelled.
        /// </summary>
        public Uri UploadFile(FileInfo source_file, string target_folder)
            => UploadFileAsync(source_file, target_folder, CancellationToken.None)
                .GetAwaiter()
                .GetResult();

        public async Task<Uri> UploadFileAsync(FileInfo source_file, string target_folder, CancellationToken cancellation_token)
        {
            // A null folder is replaced by an empty string before the file name is appended.
            var target_name = new BlobName(target_folder ?? string.Empty)
                .Append(source_file.Name);

            var blob_client = _containerClient.GetBlobClient(target_name);

            _logger.LogDebug("Opening file stream '{SourceFile}' for read", source_file.FullName);
            // The using declaration keeps the stream open through the awaited upload and disposes
            // it when the method returns or throws.
            using var stream = source_file.OpenRead();

            _logger.LogInformation("Writing file '{SourceFile}' to '{TargetName}", source_file.FullName, blob_client.Uri);
            await blob_client.UploadAsync(stream, cancellation_token).ConfigureAwait(false);

            return blob_client.Uri;
        }

    }
}
