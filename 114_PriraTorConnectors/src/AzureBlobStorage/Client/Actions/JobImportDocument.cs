/*
 * Imports one blob chosen by the user. The settings name a container and start folder, a browse
 * window lists that container's blobs, and the selected blob is downloaded into the target folder.
 * ImportDocument resolves placeholders in the settings, builds the container client through the
 * injected factory and restores the saved window position. It then blocks on DownloadBlob and
 * records the blob's version ID and name as document references. DownloadBlob writes under a
 * cleaned, non-colliding file name and, when Delete on Import is checked, removes the blob only
 * after the copy finishes.
 */
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using PriraTor.Connectors.AzureBlobStorage.UI.Wpf.BrowseWindow;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.AzureBlobStorage.Client.Actions
{
    internal class JobImportDocument : IJobImportDocument
    {
        private readonly IBlobContainerClientFactory _containerClientFactory;
        private const string CONTAINER = "Container";
        private const string IMPORT_FOLDER = "ImportFolder";
        private const string DELETE_ON_IMPORT = "DeleteOnImport";
        /// <summary>
        /// Hidden setting holding a serialized WindowPosition. ImportDocument parses it to place
        /// the browse window but does not write it back.
        /// </summary>
        private const string WINDOW_POSITION = "WindowPosition";

        public JobImportDocument(IBlobContainerClientFactory container_client_factory)
        {
            _containerClientFactory = container_client_factory;
        }

        public bool SettingDefinitions(IContext context, ISettings import_document_settings)
        {
            import_document_settings.AddTextSetting(CONTAINER,
                CONTAINER,
                "Name of the storage container. Not required when using Blob service SAS URL for authentication");
            import_document_settings.AddTextSetting(IMPORT_FOLDER,
                "Import Folder",
                "Import files from this folder within the storage container. Use forward slash (/) as directory separator");
            import_document_settings.AddCheckBoxSetting(DELETE_ON_IMPORT,
                "Delete on Import",
                "Delete the imported file from the server, after download.");
            import_document_settings.AddTextSetting(WINDOW_POSITION, "Window Position", "");

            // Kept out of the visible settings list while remaining readable through the same key
            // in ImportDocument.
            import_document_settings[WINDOW_POSITION].Visible = false;

            return true;
        }

        public ActionResult ImportDocument(IContext context, ISettings connection_settings, ISettings import_document_settings,
              IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, out string returned_document_path,
             IDocumentReferenceCollection document_references)
        {
            // Assigned first because an out parameter must be set on every path. It stays null for
            // a non-Success browse result or an exception.
            returned_document_path = null;

            try
            {
                // Placeholders are resolved at import time, so a container or folder name may vary
                // per call.
                var container_name = context.ReplacePlaceholders(import_document_settings[CONTAINER].Value);
                var import_folder = context.ReplacePlaceholders(import_document_settings[IMPORT_FOLDER].Value);
                var delete_on_import = import_document_settings[DELETE_ON_IMPORT].Checked;

                var container_client = _containerClientFactory.Create(context.Logger, connection_settings, container_name);

                var position = new WindowPosition();
                // With no saved position, the default WindowPosition is passed to the browse
                // window.
                if (!string.IsNullOrEmpty(import_document_settings[WINDOW_POSITION].Value))
                    position.ReadFromString(import_document_settings[WINDOW_POSITION].Value);

                var browse_service = context.GetService<IBrowseWindowService>();
                var browse_window_settings = new BrowseWindowSettings 
                        { 
                            DisplayType = DisplayTypes.List, 
                            FormPosition = position, 
                            SortType = SortTypes.ByName 
                        };
                // A null import folder is replaced by an empty string before the BlobName is
                // built.
                var browse_presenter = new BrowseWindowPresenter(context.Logger, container_client, new BlobName(import_folder ?? string.Empty));
                var (action_result, viewer_item) = browse_service.ShowBrowseWindow(browse_presenter, default, context.OwnerWindowHandle, browse_window_settings);

                // Any non-Success browse result is returned as is, leaving returned_document_path
                // null and adding no references.
                if (action_result != ActionResult.Success)
                    return action_result;

                // The casts expect a BlobFileViewerItem wrapping a BlobItem. Any other item throws
                // InvalidCastException, which the catch below turns into Error.
                var selected_blob = (BlobItem)((BlobFileViewerItem)viewer_item).BaseObject;
                // Blocks on the async download with no way to cancel. GetAwaiter().GetResult()
                // rethrows the original exception rather than an AggregateException.
                returned_document_path = DownloadBlob(context.Logger, container_client, selected_blob, target_folder, delete_on_import, CancellationToken.None)
                    .GetAwaiter()
                    .GetResult();

                // References are added only after the download, and any requested deletion, has
                // succeeded.
                document_references.Add("VersionId", "Version ID", selected_blob.VersionId, selected_blob.VersionId, selected_blob.VersionId);
                document_references.Add("Name", "Name", selected_blob.Name, selected_blob.Name, selected_blob.Name, default(DocumentReferenceTypes));

                return ActionResult.Success;
            }
            catch (Exception exception)
            {
                context.Logger.LogWarning(exception, exception.ToString());
                context.LogUserErrorMessage($"ImportDocument Ex: {exception.Message}");
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Downloads the whole blob content in one call, writes it to a file in target_folder and
        /// returns that file's path.
        /// </summary>
        private async Task<string> DownloadBlob(ILogger logger, BlobContainerClient container_client, BlobItem blob,
            string target_folder, bool delete_on_server, CancellationToken cancellation_token)
        {
            // A blob without a content length is reported as zero. The size is used only for
            // logging.
            var file_size = ByteFormatter.FormatValue(blob.Properties.ContentLength.GetValueOrDefault(), 
                ByteFormats.Auto, "#,##0", "#,##0.0");

            var blob_client = container_client.GetBlobClient(blob.Name);

            logger.LogInformation("Downloading blob '{Uri}', Size={Size}", blob_client.Uri, file_size);

            var blob_download = await blob_client.DownloadContentAsync(cancellation_token).ConfigureAwait(false);
            using (var content_stream = blob_download.Value.Content.ToStream())
            {
                var filename = new BlobName(blob.Name).LastPart();
                var safe_filename = new InvalidCharacters(logger).RemoveFromFilename(filename);
                var output_file_path = Path.Combine(target_folder, safe_filename);

                // File.Create would overwrite an existing file, so a colliding name is swapped for
                // a versioned path first.
                if (File.Exists(output_file_path))
                {
                    output_file_path = new UniqueFilePathGenerator(logger).GenerateVersionedFilePath(output_file_path);
                }

                using (var output_stream = File.Create(output_file_path))
                {
                    try
                    {
                        logger.LogInformation("Writing blob contents to {FilePath}", output_file_path);
                        await content_stream.CopyToAsync(output_stream).ConfigureAwait(false);

                        // Deletion runs only after the copy completes. A deletion failure still
                        // enters the catch below, so the local copy is discarded as well.
                        if (delete_on_server)
                        {
                            await DeleteBlob(logger, container_client, blob, cancellation_token).ConfigureAwait(false);
                        }

                        return output_file_path;
                    }
                    catch
                    {
                        // Marks the written file for deletion when the stream closes, then
                        // rethrows so ImportDocument reports the error.
                        new StreamHelper(logger).SetStreamToBeDeletedOnClose(output_stream);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the blob together with its snapshots, leaving request conditions at their
        /// default.
        /// </summary>
        private async Task DeleteBlob(ILogger logger, BlobContainerClient container_client, BlobItem blob, CancellationToken cancellation_token)
        {
            var blob_client = container_client.GetBlobClient(blob.Name);
            logger.LogInformation("Deleting blob '{Uri}' including snapshots", blob_client.Uri);
            await blob_client.DeleteAsync(DeleteSnapshotsOption.IncludeSnapshots, default, cancellation_token).ConfigureAwait(false);
            logger.LogDebug("Blob '{Uri}' was deleted", blob_client.Uri);
        }
    }
}
