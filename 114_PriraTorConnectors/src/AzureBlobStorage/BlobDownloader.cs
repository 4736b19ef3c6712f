/*
 * Lists the blobs directly under an import directory in a container, downloads those the download
 * matcher accepts into a local folder and then deletes them from the container, and deletes the
 * remaining blobs that the delete matcher accepts. The prefix is normalised through BlobName
 * before listing. Each download streams the blob content into a file with a cleaned, non-clashing
 * name. Enumeration stops early once the optional download count limit is reached.
 */
using Azure;
using Azure.Storage.Blobs.Models;
using Azure.Storage.Blobs;
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using Microsoft.Extensions.Logging;
using System.IO;

namespace PriraTor.Connectors.AzureBlobStorage;

/// <summary>
/// Handles downloading Blobs matching the download search text
/// </summary>
internal class BlobDownloader
{
    private readonly ILogger _logger;

    private readonly BlobContainerClient _containerClient;

    public BlobDownloader(ILogger logger, BlobContainerClient container_client)
    {
        _logger = logger;
        _containerClient = container_client;
    }

    public async Task DownloadBlobsMatchingWildcards(BlobName import_directory, DownloadBlobOptions options, CancellationToken cancellation_token)
    {
        // Leading separators are trimmed because the listing prefix is matched against names as
        // stored, e.g. "/in" becomes "in" and then "in/".
        var prefix = import_directory.TrimLeadingDirectorySeparator();

        // An empty directory stays empty so the listing covers the container root rather than
        // using "/" as a prefix.
        if (!prefix.IsEmpty)
        {
            prefix = prefix.EnsureTerminatingDirectorySeparator();
        }

        _logger.LogInformation("Getting blob enumeration for prefix '{Prefix}'. ContainerUri={Uri}", prefix, _containerClient.Uri);
        // With '/' as the delimiter, deeper virtual folders come back as prefix items with IsBlob
        // false, so only blobs at this one level are processed.
        var iterator = _containerClient
            .GetBlobsByHierarchyAsync(BlobTraits.None, BlobStates.None, prefix: prefix, delimiter: BlobName.DIRECTORY_SEPARATOR.ToString(), cancellationToken: cancellation_token)
            .ConfigureAwait(false);

        var download_count = 0;

        await foreach (var hierarchy_item in iterator)
        {
            if (hierarchy_item.IsBlob)
            {
                var blob = hierarchy_item.Blob;
                _logger.LogTrace("Processing blob '{Name}'", blob.Name);

                // Download is tested first, so a blob matching both matchers is downloaded and
                // then deleted inside DownloadBlob rather than simply deleted.
                if (options.DownloadMatcher.IsMatch(blob.Name))
                {
                    await DownloadBlob(blob, options.DownloadFolder, cancellation_token).ConfigureAwait(false);
                    download_count++;
                }
                else if (options.DeleteMatcher.IsMatch(blob.Name))
                {
                    await DeleteBlob(blob, cancellation_token).ConfigureAwait(false);
                }
            }

            // A limit of 0 means no limit; with a limit of 5 the loop breaks right after the fifth
            // download, leaving any later items untouched.
            if (options.DownloadCountLimit != 0 && download_count >= options.DownloadCountLimit)
            {
                _logger.LogTrace("Reached file count limit of {Limit}", options.DownloadCountLimit);
                break;
            }
        }
    }

    private async Task DownloadBlob(BlobItem blob, string download_folder, CancellationToken cancellation_token)
    {
        // A missing content length is formatted as zero bytes.
        var length_as_text = ByteFormatter.FormatValue(blob.Properties.ContentLength.GetValueOrDefault(), ByteFormats.Auto, "#,##0", "#,##0.0");

        var blob_client = _containerClient.GetBlobClient(blob.Name);

        _logger.LogInformation("Downloading blob '{Uri}', Size={Size}", blob_client.Uri, length_as_text);

        // DownloadContentAsync buffers the whole blob in memory before it is written out.
        Response<BlobDownloadResult> response = await blob_client.DownloadContentAsync(cancellation_token).ConfigureAwait(false);

        using (var content_stream = response.Value.Content.ToStream())
        {
            var blob_name = new BlobName(blob.Name);

            // Only the final segment is kept, e.g. "in/sub/a.csv" becomes "a.csv", so blobs from
            // different folders can share a local name.
            var filename = blob_name.LastPart();
            var sanitized_filename = new InvalidCharacters(_logger).RemoveFromFilename(filename);
            var filepath = Path.Combine(download_folder, sanitized_filename);

            // A clash with an existing file switches to a versioned path instead of overwriting
            // it.
            if (File.Exists(filepath))
            {
                // Overwrite is not supported, but a versioned filename is good enough for this import plugin
                filepath = new UniqueFilePathGenerator(_logger).GenerateVersionedFilePath(filepath, 0);
            }

            using var output_stream = File.Create(filepath);

            try
            {
                _logger.LogInformation("Writing blob contents to {FilePath}", filepath);
                await content_stream.CopyToAsync(output_stream).ConfigureAwait(false);

                // The blob is deleted only after its content has been fully copied to the local
                // file.
                await DeleteBlob(blob, cancellation_token).ConfigureAwait(false);
            }
            catch
            {
                // On a copy or delete failure the still-open output stream is passed to
                // StreamHelper before the exception is rethrown and the using disposes the stream.
                var stream_helper = new StreamHelper(_logger);
                stream_helper.SetStreamToBeDeletedOnClose(output_stream);
                throw;
            }
        }
    }

    private async Task DeleteBlob(BlobItem blob, CancellationToken cancellation_token)
    {
        BlobClient blob_client = _containerClient.GetBlobClient(blob.Name);
        _logger.LogInformation("Deleting blob '{Uri}' including snapshots", blob_client.Uri);
        // Snapshots are included so that a blob which has snapshots can still be deleted.
        await blob_client.DeleteAsync(DeleteSnapshotsOption.IncludeSnapshots, cancellationToken: cancellation_token).ConfigureAwait(false);
        _logger.LogDebug("Blob '{Uri}' was deleted", blob_client.Uri);
    }
}
