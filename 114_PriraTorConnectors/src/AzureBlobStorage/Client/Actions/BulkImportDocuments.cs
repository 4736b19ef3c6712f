/*
 * Downloads files that match wildcard patterns from a folder in an Azure Blob Storage container
 * into a local target folder, for either a job or a route import. SettingDefinitions declares the
 * container, import folder, file pattern and count limit settings, which ImportDocumentsAsync
 * reads back by the same keys. The import resolves placeholders and chooses the patterns. It packs
 * them with the target folder, the limit and the delete patterns into DownloadBlobOptions, then
 * hands these to a BlobDownloader built on a container client from the injected factory.
 * Cancellation yields a Cancel result; any other failure yields an Error result carrying the
 * message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Core.Constants;
using PriraTor.Connectors.Sdk.Extensions;

using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;

using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AzureBlobStorage.Client.Actions;

/// <summary>
/// Represents the behavior for importing multiple documents (files) from a Storage Container. 
/// This is also where we handle setting definitions and Wildcards.
/// </summary>
internal class BulkImportDocuments(IBlobContainerClientFactory container_client_factory) : IJobImportDocuments, IRoutingImportDocuments
{
    private readonly IBlobContainerClientFactory _containerClientFactory = container_client_factory;

    private const string CONTAINER = "Container";
    private const string IMPORT_FOLDER = "ImportFolder";
    private const string FILES_TO_IMPORT = "FilesToImport";
    private const string FILE_COUNT_LIMIT = "FileCountLimit";

    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        setting_definitions.AddTextSetting(
            CONTAINER,
            CONTAINER,
            "Name of the storage container. Not required when using Blob service SAS URL for authentication"
        );
        setting_definitions.AddTextSetting(
            IMPORT_FOLDER,
            "Import folder",
            "Import files from this folder within the storage container. Use forward slash (/) as directory separator"
        );
        setting_definitions.AddTextSetting(
            FILES_TO_IMPORT,
            "Files to import",
            "List of files to import (e.g. \"*.pdf;*.tif\") using semi-colon delimiter. Or leave blank to inherit import file types from the parent Job or Route"
        );

        // The limit is validated as numeric with a default of 0, and the import reads it back with
        // ValueAsInt32 as the download count limit.
        setting_definitions.AddTextSetting(
            FILE_COUNT_LIMIT,
            "File import limit",
            "Specify the maximum number of files to import per session, or leave as 0 for unlimited.",
            ConnectorTextBoxValidations.Numeric,
            "0"
        );

        return true;
    }

    public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context,
                                                                    ISettings connection_settings,
                                                                    ISettings import_documents_settings,
                                                                    IEnumerable<string> files_to_import,
                                                                    IEnumerable<string>? files_to_delete,
                                                                    string target_folder,
                                                                    CancellationToken cancellation_token = default)
    {
        try
        {
            string container = context.ReplacePlaceholders(import_documents_settings[CONTAINER].Value);
            string import_folder = context.ReplacePlaceholders(import_documents_settings[IMPORT_FOLDER].Value);
            // A non-empty pattern setting replaces the patterns the caller passed in, so the job's
            // or route's file types apply only when the setting is blank. Example: "*.pdf;;*.tif"
            // splits into *.pdf and *.tif because empty entries are dropped.
            if (!string.IsNullOrEmpty(import_documents_settings[FILES_TO_IMPORT].Value))
            {
                string settings_files_to_import = import_documents_settings[FILES_TO_IMPORT].Value!;

                context.Logger.LogDebug("Using custom import file types: {FilesToImport}", settings_files_to_import);

                files_to_import = settings_files_to_import.Split(';', StringSplitOptions.RemoveEmptyEntries);
            }

            // When no pattern remains, *.* becomes the only pattern through DefaultIfEmpty. This
            // happens, for instance, when the setting is ";" and the caller passed none. A null
            // delete list becomes an empty matcher.
            DownloadBlobOptions options = new()
            {
                DownloadFolder = target_folder,
                DownloadCountLimit = import_documents_settings[FILE_COUNT_LIMIT].ValueAsInt32(),
                DownloadMatcher = new(files_to_import.DefaultIfEmpty("*.*")),
                DeleteMatcher = new(files_to_delete ?? []),
            };

            BlobContainerClient container_client = _containerClientFactory.Create(context.Logger, connection_settings, container);

            BlobDownloader downloader = new(context.Logger, container_client);
            // The import folder text is cast to BlobName, and the download starts from that
            // folder; ConfigureAwait(false) avoids resuming on the caller's context.
            await downloader.DownloadBlobsMatchingWildcards((BlobName)import_folder, options, cancellation_token)
                .ConfigureAwait(false);

            return ImportedDocumentsResult.Accept();
        }
        catch (OperationCanceledException ex)
        {
            // This catch must stay before the general one, because OperationCanceledException is
            // also an Exception. Cancellation is logged only at debug level and returned as
            // Cancel, with no user message.
            context.Logger.LogDebug(ex, "{ExceptionString}", ex);
            return ImportedDocumentsResult.Cancel();
        }
        catch (Exception ex)
        {
            // Other failures are logged as warnings, shown to the user and returned as an Error
            // result with the message, so no exception escapes.
            context.Logger.LogWarning(ex, "{ExceptionString}", ex);

            context.LogUserErrorMessage($"ImportDocuments Ex: {ex.Message}");
            return ImportedDocumentsResult.Error(ex.Message);
        }
    }
}
